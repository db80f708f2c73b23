/*
 * Empty PropertyModule_SetSpotted command, written as an empty MessagePack map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class PropertyModule_SetSpotted
	{
	}
}
