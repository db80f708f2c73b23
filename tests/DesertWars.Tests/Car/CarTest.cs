using System.Linq;
using DesertWars.Tests.Match;
using LordaraLib.SharedLogic.Modules;
using MessagePack;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Car
{
	/// <summary>
	/// A battle as the player starts it from the main menu's Play (a short warm-up), with the player's wins set; cars
	/// of a chosen type join it as the game makes them: bots as room objects, other players' cars owned by them.
	/// </summary>
	public abstract class CarTest : MatchTest
	{
		protected void Battle(GameMode mode = GameMode.TeamDeathmatch, int wins = 6)
		{
			StartInMenu();
			State<ExperienceModuleState>(Resolve<ExperienceModule>()).MatchesWon = wins;
			Gui.Get<MainMenuScreen>().Play();
			GameModePicker.GameMode = mode;
			Assert.True(Run(() => Object.FindObjectOfType<ConnectAndJoinToGrabPoints>() != null, 30f));
			typeof(ConnectAndJoinToGrabPoints).GetField("_skirmishDurations", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(Object.FindObjectOfType<ConnectAndJoinToGrabPoints>(), new[] { 1 });
			Assert.True(Run(() => GameModePicker.instance != null && Mode.MatchStarted && Me != null && Bots.Length == 5, 60f));
			Frames(2);
		}

		protected static CarScript[] Bots { get { return CarScript.PlayersList.Where(c => c.IsBot).ToArray(); } }

		protected static CarState State(string carId, string weapon = "Vulcan")
		{
			return new CarState { CarId = carId, UpgradeId = carId + "_0", MainWeaponId = weapon, MainWeaponUpgradeId = weapon + "_0" };
		}

		/// <summary>A bot of that car joins at the team's spawn point, as the match server spawns one.</summary>
		protected CarScript Bot(string carId, Team team, int point = 0)
		{
			var data = new object[] { MessagePackSerializer.Serialize(State(carId)), (byte)team, point, true, "Bot" };
			var car = PhotonNetwork.InstantiateSceneObject("Car", Vector3.zero, Quaternion.identity, 0, data).GetComponent<CarScript>();
			Frames(1);
			return car;
		}

		/// <summary>Another player in the room, and the car that player drives here (a puppet of the network).</summary>
		protected CarScript Remote(string carId, Team team)
		{
			var players = (System.Collections.IList)typeof(Room).GetField("m_Players", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(PhotonNetwork.room);
			if (!players.Cast<PhotonPlayer>().Any(p => p.ID == 2))
				players.Add(new PhotonPlayer(false, 2, "Other"));
			var go = (GameObject)Object.Instantiate(Resources.Load("Car"));
			go.GetComponent<PhotonView>().viewID = 2 * PhotonNetwork.MAX_VIEW_IDS + 1;
			var car = go.GetComponent<CarScript>();
			car.SpawnCar(State(carId), team, 0, false);
			Frames(1);
			return car;
		}

		/// <summary>A hit as its RPC reaches the target's owner.</summary>
		protected static void Hit(CarScript target, CarScript damager, float amount)
		{
			target.damageable.RemoteApplyDamage(damager.ViewId, target.ViewId, amount);
		}

		protected static Team Other(Team team) { return team == Team.Alpha ? Team.Beta : Team.Alpha; }
	}
}
