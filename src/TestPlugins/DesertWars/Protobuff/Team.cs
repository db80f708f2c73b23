namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>A match side; a byte, as it travels in Photon instantiation data.</summary>
	public enum Team : byte
	{
		None,
		Alpha,
		Beta,
		Unknown = None,
		Allies = Alpha,
		Red = Alpha,
		Bravo = Beta,
		Enemy = Beta,
		Blue = Beta
	}
}
