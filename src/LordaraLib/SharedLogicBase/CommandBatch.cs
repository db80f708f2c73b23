using System.Collections.Generic;
using MessagePack;

namespace LordaraLib.SharedLogicBase
{
	/// <summary>The commands run since the last batch, in order.</summary>
	[MessagePackObject(true)]
	public class CommandBatch
	{
		public List<Command> Commands = new List<Command>();
	}
}
