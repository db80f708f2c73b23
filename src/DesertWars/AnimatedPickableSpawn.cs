/*
 * Defers a spawn to a point in an animation: SpawnObject stores the callback and plays the clip,
 * and an animation event calling OnAnimEventSpawn later runs that callback.
 */
using UnityEngine;

namespace DesertWars
{
	public class AnimatedPickableSpawn : MonoBehaviour
	{
 		[SerializeField] private Transform _slot;
		[SerializeField] private Animation _animation;

		/// <summary>
		/// Starts as a no-op, so an animation event that fires before SpawnObject does nothing.
		/// </summary>
		private System.Action _onReadyToSpawn = () => { };

		public Transform Slot
		{
			get { return _slot; }
		}
		
		public void OnAnimEventSpawn()
		{
			_onReadyToSpawn();
		}
		
		public void SpawnObject(System.Action onReadyToSpawn)
		{
			_onReadyToSpawn = onReadyToSpawn;
			_animation.Play();
		}
		
		[ContextMenu("Test anim")]
		private void Test()
		{
			_animation.Stop();
			_animation.Rewind();
			_animation.Play();
		}

		private void OnDestroy()
		{
			_onReadyToSpawn = null;
		}
	}
}
