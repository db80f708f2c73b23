using System;
using System.Linq;
using DesertWars;
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace DesertWars.Tests.Match
{
	public class ExploreTests : GameTest
	{
		readonly ITestOutputHelper _out;
		public ExploreTests(ITestOutputHelper o) { _out = o; }

		[Fact]
		public void Explore()
		{
			StartInMenu();
			Gui.Get<MainMenuScreen>().Play();
			string shown = null;
			for (int i = 0; i < 30 * 200; i++)
			{
				Engine.Step(1f / 30f);
				System.Threading.Thread.Sleep(1);
				var g = Gui;
				var top = g == null ? null : string.Join(" / ", N(g.TopScreen), N(g.TopDialog), N(g.TopOverlay));
				if (top != shown) { shown = top; Log.Add("[screens " + i + "] " + top); }
				if (Errors.Count > 100000) break;
			}
			foreach (var car in UnityEngine.Object.FindObjectsOfType<CarScript>())
			{
				var sp = (Widget3dSpawner)typeof(CarScript).GetField("_healthbarSpawner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(car);
				var pf = typeof(Widget3dSpawner).GetField("_widgetPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sp) as GameObject;
				_out.WriteLine(car.name + " spawner " + (sp == null ? "null" : sp.name) + " prefab " + (pf == null ? "null" : pf.name + " " + (pf.GetComponent<HealthBar>() != null)) + " widget " + (sp != null && sp.Widget != null ? sp.Widget.name : "-"));
			}
			var seen = new System.Collections.Generic.HashSet<string>();
			foreach (var l in Log) { var k = l.Length > 300 ? l.Substring(0, 300) : l; if (seen.Add(k)) _out.WriteLine(k); }
		}
		static string N(Component c) { return c == null ? "-" : c.name; }
	}
}
