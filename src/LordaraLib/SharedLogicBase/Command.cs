using System;
using MessagePack;

namespace LordaraLib.SharedLogicBase
{
	/// <summary>
	/// One command as it goes to the profile server: the name of its S message type (e.g.
	/// "CarsModule_UnlockCar"), the message serialized, and the time it ran at.
	/// </summary>
	[MessagePackObject(true)]
	public class Command
	{
		public string Name;
		public byte[] Data;
		public DateTime Time;
	}
}
