using UnityEngine;

namespace UnityDI
{
	/// <summary>
	/// A MonoBehaviour whose start-up work lives in SafeStart. Start runs it unless it has already run
	/// (a subclass may call it earlier, e.g. from Awake); overrides call base.SafeStart().
	/// </summary>
	public class InitableMonoBehaviour : MonoBehaviour
	{
		private bool _started;

		private void Start()
		{
			if (!_started)
				SafeStart();
		}

		protected virtual void SafeStart()
		{
			_started = true;
		}
	}
}
