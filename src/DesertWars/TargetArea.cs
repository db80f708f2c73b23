using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// The aiming rectangle of the battle HUD with its ammo and reload bars. The last one awoken is the
	/// instance.
	/// </summary>
	public class TargetArea : MonoBehaviour
	{
		public static TargetArea instance;

		public GameObject ammoBlock;
		[SerializeField] private Image _ammo;
		[SerializeField] private Image _reload;
		[SerializeField] private GameObject[] _ammoBars = new GameObject[0];

		public float AmmoPercent
		{
			set { _ammo.fillAmount = value; }
		}

		public float ReloadPercent
		{
			set { _reload.fillAmount = value; }
		}

		/// <summary>
		/// Shows one bar per round, as many as there are bars.
		/// </summary>
		public void SetMaxAmmo(int ammo)
		{
			for (var i = 0; i < _ammoBars.Length; i++)
				_ammoBars[i].SetActive(i < ammo);
		}

		private void Awake()
		{
			instance = this;
		}

		private void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}
	}
}
