/*
 * Command carrying the chestTag string, serialized under the key chestTag.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class DesertWarsChestModule_BuyChestByTag
	{
		public string chestTag;
	}
}
