/*
 * Empty BonusModuleLogic_GiveBonusToPlayer command. With no fields, it serializes as an empty map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class BonusModuleLogic_GiveBonusToPlayer
	{
	}
}
