namespace LordaraLib.ChatClient
{
	/// <summary>
	/// The chat connection's states.
	/// </summary>
	public static class ChatClientLidgren
	{
		public enum STATE
		{
			DISCONNECTED,
			CONNECTING,
			CONNECTED,
		}
	}
}
