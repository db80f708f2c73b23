namespace LordaraLib.SharedLogicClient
{
	/// <summary>
	/// The commands, one nested class per module, each in its own file (SharedLogicCommand.&lt;Module&gt;.cs):
	/// SharedLogicCommand.&lt;Module&gt;.&lt;Command&gt;(args) builds the S.&lt;Module&gt;_&lt;Command&gt; message,
	/// runs it through the CommandProcessor and returns its result.
	/// </summary>
	public static partial class SharedLogicCommand
	{
	}
}
