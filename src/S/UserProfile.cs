using System.Collections.Generic;
using MessagePack;

namespace S
{
	/// <summary>The player's saved state: each module's serialized state under the module's class name.</summary>
	[MessagePackObject(true)]
	public class UserProfile
	{
		public string PlayerId;
		public Dictionary<string, byte[]> Modules = new Dictionary<string, byte[]>();
	}
}
