namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// The upgrade an upgrade event is about.
	/// </summary>
	public struct UpgradeInfo
	{
		public UpgradeDef Def;

		public UpgradeInfo(UpgradeDef def)
		{
			Def = def;
		}
	}
}
