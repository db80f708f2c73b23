using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The menu's car-setup view: Show turns its camera on and plays the move-in animation, Hide turns it off.
	/// </summary>
	public class SwitchCamerasWithAnim : MonoBehaviour
	{
		[SerializeField] private Camera _camera;
		[SerializeField] private Animator _animator;

		public void Show()
		{
			_camera.gameObject.SetActive(true);
			_animator.Play("Show", 0, 0f);
		}

		public void Hide()
		{
			_camera.gameObject.SetActive(false);
		}
	}
}
