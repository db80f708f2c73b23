/*
 * Empty CarsModule_InstallChip command, written as an empty MessagePack map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class CarsModule_InstallChip
	{
	}
}
