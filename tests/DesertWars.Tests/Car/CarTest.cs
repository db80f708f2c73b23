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
	public abstract class CarTest : MatchTest, System.IDisposable
	{
		/// <summary>The other player leaves with this client, so that the room closes.</summary>
		public new void Dispose()
		{
			if (PhotonNetwork.room != null)
				Players.Remove(Players.Cast<PhotonPlayer>().FirstOrDefault(p => p.ID == 2));
			base.Dispose();
		}

		static System.Collections.IList Players
		{
			get { return (System.Collections.IList)typeof(Room).GetField("m_Players", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(PhotonNetwork.room); }
		}

		/// <summary>The player's active car, when given, is that car with its weapon at the state's upgrades.</summary>
		protected void Battle(GameMode mode = GameMode.TeamDeathmatch, int wins = 6, bool started = true, CarState car = null)
		{
			StartInMenu();
			State<ExperienceModuleState>(Resolve<ExperienceModule>()).MatchesWon = wins;
			if (car != null)
			{
				var cars = State<CarsModuleState>(Resolve<CarsModule>());
				cars.Cars.Add(car);
				cars.ActiveCarId = car.CarId;
				State<WeaponsModuleState>(Resolve<WeaponsModule>()).Weapons.Add(new WeaponState { WeaponId = car.MainWeaponId, UpgradeId = car.MainWeaponUpgradeId });
			}
			Gui.Get<MainMenuScreen>().Play();
			GameModePicker.GameMode = mode;
			Assert.True(Run(() => Object.FindObjectOfType<ConnectAndJoinToGrabPoints>() != null, 30f));
			typeof(ConnectAndJoinToGrabPoints).GetField("_skirmishDurations", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(Object.FindObjectOfType<ConnectAndJoinToGrabPoints>(), new[] { 1 });
			Assert.True(Run(() => GameModePicker.instance != null && (started ? Mode.MatchStarted : Mode.PreparingToStart) && Me != null && Bots.Length == 5, 60f));
			Frames(2);
		}

		protected static CarScript[] Bots { get { return CarScript.PlayersList.Where(c => c.IsBot).ToArray(); } }

		protected static CarState State(string carId, string weapon = "Vulcan")
		{
			return new CarState { CarId = carId, UpgradeId = carId + "_0", MainWeaponId = weapon, MainWeaponUpgradeId = weapon + "_0" };
		}

		/// <summary>A bot of that car joins at the team's spawn point, as the match server spawns one.</summary>
		protected CarScript Bot(string carId, Team team, int point = 0, string weapon = "Vulcan")
		{
			var data = new object[] { MessagePackSerializer.Serialize(State(carId, weapon)), (byte)team, point, true, "Bot" };
			var car = PhotonNetwork.InstantiateSceneObject("Car", Vector3.zero, Quaternion.identity, 0, data).GetComponent<CarScript>();
			Frames(1);
			return car;
		}

		/// <summary>A bot of the team leaves and one of that car takes its place (its unit) in the match.</summary>
		protected CarScript Swap(string carId, Team team)
		{
			var old = Bots.First(b => b.Team == team);
			int id = old.ViewId;
			PhotonNetwork.Destroy(old.gameObject);
			Frames(1);
			var car = Bot(carId, team);
			car.PhotonView.viewID = id;
			car.name = "BOT_" + id;
			return car;
		}

		/// <summary>Another player in the room, and the car that player drives here (a puppet of the network).</summary>
		protected CarScript Remote(string carId, Team team)
		{
			if (!Players.Cast<PhotonPlayer>().Any(p => p.ID == 2))
				Players.Add(new PhotonPlayer(false, 2, "Other"));
			var go = (GameObject)Object.Instantiate(Resources.Load("Car"));
			go.GetComponent<PhotonView>().viewID = 2 * PhotonNetwork.MAX_VIEW_IDS + 1;
			var car = go.GetComponent<CarScript>();
			car.SpawnCar(State(carId), team, 0, false);
			Frames(1);
			Sync(car);
			return car;
		}

		/// <summary>The owner's update of its car's body reaches this client.</summary>
		protected static void Sync(CarScript puppet)
		{
			var body = puppet.GetComponent<Rigidbody>();
			var stream = new PhotonStream(false, new object[] { body.position, body.rotation, body.velocity, body.angularVelocity, false });
			puppet.GetComponent<RigidbodyView>().OnPhotonSerializeView(stream, new PhotonMessageInfo(PhotonNetwork.player, 0, puppet.PhotonView));
		}

		/// <summary>A hit as its RPC reaches the target's owner.</summary>
		protected static void Hit(CarScript target, CarScript damager, float amount)
		{
			target.damageable.RemoteApplyDamage(damager.ViewId, target.ViewId, amount);
		}

		/// <summary>
		/// The cars stop shooting and the others move 50 up, out of reach of their abilities (heal, slow, pull), so
		/// that only the test's own hits and cars count.
		/// </summary>
		protected static void HoldFire()
		{
			foreach (var car in CarScript.PlayersList)
			{
				car.WeaponController.enabled = false;
				if (car != CarScript.Player)
					car.transform.position += Vector3.up * 50;
			}
		}

		/// <summary>A contact as the engine raises it: the message goes to every script of the object that has it.</summary>
		protected static void Raise(GameObject target, string message, object contact)
		{
			foreach (var script in target.GetComponents<MonoBehaviour>())
			{
				var method = script.GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (method != null)
					method.Invoke(script, new[] { contact });
			}
		}

		protected static Team Other(Team team) { return team == Team.Alpha ? Team.Beta : Team.Alpha; }
	}
}
