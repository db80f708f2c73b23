using System.Collections.Generic;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class CarsModuleState
	{
		/// <summary>The unlocked cars, each with its installed upgrade and main weapon.</summary>
		public List<CarState> Cars = new List<CarState>();
		public string ActiveCarId;
	}
}
