/*
 * Holds UsedCodes, created empty so that a newly constructed state has no null list.
 */
using System.Collections.Generic;
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class PromoModuleState
	{
		public List<string> UsedCodes = new List<string>();
	}
}
