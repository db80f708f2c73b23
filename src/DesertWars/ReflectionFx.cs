using UnityEngine;
using UnityEngine.Rendering;

namespace DesertWars
{
	/// <summary>
	/// The garage floor's reflection: this camera draws every renderer on the MenuBackgroundCar layer with the
	/// reflection material. The list is fixed when built, so it is rebuilt after the car's model changes.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class ReflectionFx : MonoBehaviour
	{
		[SerializeField] private Material _material;

		private CommandBuffer _buffer;

		private void OnEnable()
		{
			UpdateCmdBuffer();
		}

		public void UpdateCmdBuffer()
		{
			if (_buffer == null)
			{
				_buffer = new CommandBuffer();
				GetComponent<Camera>().AddCommandBuffer(CameraEvent.BeforeForwardOpaque, _buffer);
			}
			_buffer.Clear();
			var layer = LayerMask.NameToLayer("MenuBackgroundCar");
			foreach (var renderer in FindObjectsOfType<Renderer>())
				if (renderer.gameObject.layer == layer && renderer.enabled && renderer.gameObject.activeInHierarchy)
					_buffer.DrawRenderer(renderer, _material);
		}
	}
}
