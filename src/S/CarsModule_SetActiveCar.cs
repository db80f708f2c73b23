/*
 * Command holding the carId to make active. Renaming the field changes its serialized key.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class CarsModule_SetActiveCar
	{
		public string carId;
	}
}
