using System;
using UnityEngine;

namespace LordaraLib.QualitySwitcher
{
	/// <summary>
	/// The graphics quality level (a QualityOption) the player chose, kept in the "QualityLevel" pref;
	/// Medium until the player chooses.
	/// </summary>
	public class QualitySettingsManager : MonoBehaviour
	{
		private const string PrefKey = "QualityLevel";

		public event Action<int> OnChangeQuality;

		public int CurrentQuality
		{
			get { return PlayerPrefs.GetInt(PrefKey, QualityOption.Medium); }
		}

		public void SetQualityByUserChoice(int quality)
		{
			quality = Mathf.Clamp(quality, QualityOption.Low, QualityOption.High);
			if (quality == CurrentQuality)
				return;
			PlayerPrefs.SetInt(PrefKey, quality);
			PlayerPrefs.Save();
			if (OnChangeQuality != null)
				OnChangeQuality(quality);
		}
	}
}
