using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace DesertWars.Tests.Car
{
	public class ScratchCar : CarTest
	{
		readonly ITestOutputHelper _out;
		public ScratchCar(ITestOutputHelper o) { _out = o; }

		[Fact]
		public void Explore()
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			Battle();
			_out.WriteLine("started " + sw.Elapsed);
			for (int k = 0; k < 20; k++)
			{
				Frames(90);
				if (k % 5 == 4) foreach (var c in CarScript.PlayersList) _out.WriteLine(c.name + " " + c.CarType + " " + c.Team + " " + c.transform.position + " v " + c.GetComponent<Rigidbody>().velocity + " hp " + c.damageable.hitpoints + " alive " + c.damageable.isAlive + " tgt " + (c.WeaponController.targetCar == null ? "-" : c.WeaponController.targetCar.name));
			}
			_out.WriteLine(string.Join(" | ", Log.Where(l => l.Contains("eath") || l.Contains("ill")).Distinct().Take(20)));
			foreach (var e in Errors.Select(x => x.Length > 600 ? x.Substring(0, 600) : x).Distinct()) _out.WriteLine(e);
		}
	}
}
