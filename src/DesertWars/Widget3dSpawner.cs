using LordaraLib.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Puts its widget prefab on the Gui canvas, kept over this object's place on screen by the widget's
	/// AlignToWorldObject.
	/// </summary>
	public class Widget3dSpawner : MonoBehaviour
	{
		[Dependency] private Gui _gui;

		[SerializeField] private GameObject _widgetPrefab;

		public GameObject Widget { get; private set; }

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
		}

		public void ForceSpawn()
		{
			if (Widget != null)
				return;
			Widget = Instantiate(_widgetPrefab, _gui.Canvas != null ? _gui.Canvas.transform : null, false);
			var align = Widget.GetComponent<AlignToWorldObject>();
			if (align != null)
				align.Target = transform;
		}

		public void ForceDestroy()
		{
			if (Widget != null)
				Destroy(Widget);
			Widget = null;
		}
	}
}
