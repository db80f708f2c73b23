namespace LordaraLib.SharedLogicClient
{
	/// <summary>The shared logic's settings; the start makes one.</summary>
	public class SharedConfig
	{
	}
}
