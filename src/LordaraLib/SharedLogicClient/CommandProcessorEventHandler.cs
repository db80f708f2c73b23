namespace LordaraLib.SharedLogicClient
{
	/// <summary>Handles the command processor's events; the start registers one.</summary>
	public class CommandProcessorEventHandler
	{
	}
}
