/*
 * Client calls that pass a car or weapon id, unchanged and unchecked, inside a CarsModule command
 * to CommandProcessor.Process.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class CarsModule
		{
			public static void SetActiveCar(string carId)
			{
				CommandProcessor.Process<object, S.CarsModule_SetActiveCar>(new S.CarsModule_SetActiveCar { carId = carId });
			}

			public static void UnlockCar(string carId)
			{
				CommandProcessor.Process<object, S.CarsModule_UnlockCar>(new S.CarsModule_UnlockCar { carId = carId });
			}

			public static void SetActiveWeapon(string weaponId)
			{
				// Only a weapon id is sent; the command names no car.
				CommandProcessor.Process<object, S.CarsModule_SetActiveWeapon>(new S.CarsModule_SetActiveWeapon { weaponId = weaponId });
			}
		}
	}
}
