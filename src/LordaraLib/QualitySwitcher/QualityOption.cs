namespace LordaraLib.QualitySwitcher
{
	/// <summary>
	/// The graphics quality levels; QualitySettingsManager.CurrentQuality is one of them.
	/// </summary>
	public static class QualityOption
	{
		public const int Low = 0;
		public const int Medium = 1;
		public const int High = 2;
	}
}
