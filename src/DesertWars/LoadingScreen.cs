using System;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// Covers the game while a scene loads; while visible its bar follows GetProgress (0 to 1), which the load
	/// task sets.
	/// </summary>
	public class LoadingScreen : MonoBehaviour
	{
		[SerializeField] private Image _progressBar;

		public Func<float> GetProgress;

		private void OnEnable()
		{
			Update();
		}

		private void Update()
		{
			_progressBar.fillAmount = GetProgress != null ? GetProgress() : 0f;
		}
	}
}
