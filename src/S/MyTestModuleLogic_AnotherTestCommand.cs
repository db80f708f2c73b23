/*
 * Empty MyTestModuleLogic_AnotherTestCommand command, written as an empty MessagePack map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class MyTestModuleLogic_AnotherTestCommand
	{
	}
}
