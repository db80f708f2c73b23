/*
 * Checks how enemy bots choose a state and a target, and how a car's target selector sees and
 * locks on to other cars. Each test starts a battle and calls HoldFire. It then moves bots by
 * raising trigger messages on force fields, zones and hit boxes, and steps frames at 30 a second.
 * StateOf and Dummy show what a bot is doing and where it is driving, so a test can check both
 * without steering the car. The lock tests turn off the hunter's brain and bot input and place
 * every car by hand, so the selector is the only part that acts.
 */
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Car
{
	/// <summary>How bots drive, choose and change their targets, and how cars see and lock on to each other.</summary>
	public class BotTests : CarTest
	{
		/// <summary>
		/// Reads the FSMBot kept in the brain's private _fsm field, so a test can see the bot's
		/// mode without driving it.
		/// </summary>
		static FSMBot.FsmState StateOf(CarScript bot) { return Part<FSMBot>(bot.GetComponent<BotBrain>(), "_fsm").state; }

		/// <summary>
		/// The path target is the point the bot steers for. The first test shows where it sits: at
		/// the origin while the bot waits, on a patrol point while it patrols, and on the target
		/// car while it attacks.
		/// </summary>
		static Transform Dummy(CarScript bot) { return bot.GetComponent<VehiclePath>().target; }

		/// <summary>The cars drive out of their spawn force fields.</summary>
		static void LeaveFields(params CarScript[] cars)
		{
			// The force fields are children of the object tagged SpawnPoints and are found there
			// by name.
			var spawns = GameObject.FindGameObjectWithTag("SpawnPoints").transform;
			// For each car, OnTriggerExit is raised on its team's leave trigger with the car's hit
			// box, as if the car had driven out.
			foreach (var car in cars)
				Raise(spawns.Find("ForceField " + car.Team + " leave").gameObject, "OnTriggerExit", car.damageable.hitBox);
		}

		[Fact]
		public void BotsWaitInTheirFieldThenPatrolThenGoForTheirTarget()
		{
			// wins: 0 sets up a player with no wins, which the health check at the end depends on.
			Battle(wins: 0);
			HoldFire();
			var bot = Bots.First(b => b.Team != Me.Team);
			Frames(1);
			// While the bot is still in its field, it has no place to go.
			Assert.Equal(Vector3.zero, Dummy(bot).position);

			LeaveFields(bot);
			Frames(1);
			Assert.Equal(FSMBot.FsmState.Patrol, StateOf(bot));
			// Once out, it patrols, and its path target sits on one of the shared random points.
			Assert.Contains(BotRandomPoint.BotRandomPoints, p => p.transform.position == Dummy(bot).position);

			// Me's team leaves its field too, so Me is a car the bot may go for.
			LeaveFields(CarScript.PlayersList.Where(c => c.Team == Me.Team).ToArray());
			// Me hits the bot for 1, which turns the bot on Me.
			Hit(bot, Me, 1);
			Frames(1);
			Assert.Equal(FSMBot.FsmState.AttackTarget, StateOf(bot));
			Assert.Same(Me, bot.GetComponent<BotBrain>().TargetCar);
			Assert.Equal(Me.transform.position, Dummy(bot).position);

			// A new player at a fifth of the health counts as dead to the bot, which turns to another car.
			Me.damageable.hitpoints = 0.2f * Me.damageable.maxHitpoints;
			// At 0.2 of the maximum, 60 of 300 for example, the bot has let Me go within three
			// frames.
			Frames(3);
			Assert.NotSame(Me, bot.GetComponent<BotBrain>().TargetCar);
		}

		[Fact]
		public void OnlyOneBotGoesForANewPlayer()
		{
			// Every car leaves its field, so each enemy bot is free to choose. After three frames,
			// exactly one of them has Me's transform as its priority.
			Battle(wins: 2);
			HoldFire();
			LeaveFields(CarScript.PlayersList.ToArray());
			Frames(3);
			var enemies = Bots.Where(b => b.Team != Me.Team).Select(b => b.GetComponent<BotBrain>()).ToList();
			Assert.Equal(1, enemies.Count(b => b.CurrPriorityTransform == Me.transform));
		}

		[Fact]
		public void BotsTurnOnAHumanWhoHitsThemAndOnTheCountdown()
		{
			Battle();
			HoldFire();
			var bot = Bots.First(b => b.Team != Me.Team);
			var other = Bots.First(b => b.Team == Me.Team);
			LeaveFields(bot);
			Frames(1);
			// A hit from a bot on the other side is ignored, and the state is still Patrol right
			// after it.
			Hit(bot, other, 1);
			Assert.Equal(FSMBot.FsmState.Patrol, StateOf(bot));
			// A hit from Me, the human, switches the bot to AttackTarget with no frame in between.
			Hit(bot, Me, 1);
			Assert.Equal(FSMBot.FsmState.AttackTarget, StateOf(bot));
			Assert.Same(Me, bot.GetComponent<BotBrain>().TargetCar);

			var patrolling = Bots.First(b => b.Team == Me.Team);
			LeaveFields(patrolling);
			Frames(1);
			// The server's countdown start takes a patrolling bot out of Patrol at once, before
			// any further frame.
			Server(new DesertWarsServerMessage { CountdownStart = new CountdownStart() });
			Assert.NotEqual(FSMBot.FsmState.Patrol, StateOf(patrolling));
		}

		[Fact]
		public void SpeedZonesSlowBotsEnteringTheirWay()
		{
			Battle();
			var zone = Object.FindObjectsOfType<BotSpeedLimit>().First().gameObject;
			// One bot must face along the zone's forward and one against it, so both must be among
			// the spawned bots.
			var with = Bots.First(b => Vector3.Dot(b.transform.forward, zone.transform.forward) > 0);
			var against = Bots.First(b => Vector3.Dot(b.transform.forward, zone.transform.forward) < 0);
			Raise(zone, "OnTriggerEnter", with.damageable.hitBox);
			Raise(zone, "OnTriggerEnter", against.damageable.hitBox);
			// A bot entering in the zone's direction is capped at 5. A bot entering against it
			// keeps float.MaxValue.
			Assert.Equal(5, with.GetComponent<VehicleBotInput>().SpeedLimit);
			Assert.Equal(float.MaxValue, against.GetComponent<VehicleBotInput>().SpeedLimit);
			// Leaving the zone restores float.MaxValue.
			Raise(zone, "OnTriggerExit", with.damageable.hitBox);
			Assert.Equal(float.MaxValue, with.GetComponent<VehicleBotInput>().SpeedLimit);
		}

		[Fact]
		public void ABotLocksOnToAnEnemyInItsSightAndLosesTheLockOutOfIt()
		{
			Battle();
			HoldFire();
			var hunter = Bot("Sedan", Other(Me.Team), 0, "Rocket");
			var prey = Bot("Golf", Me.Team);
			// Seen behind the hunter, out of its sight: listed after the prey, it must not tell of the prey.
			var decoy = Bot("Golf", Me.Team);
			// Me is lifted 50 up, so the hunter's only candidates are the two placed cars.
			Me.transform.position += Vector3.up * 50;
			// With brain and bot input off, the hunter stays at the origin facing +z, and only its
			// target selector runs.
			hunter.GetComponent<BotBrain>().enabled = false;
			hunter.GetComponent<VehicleBotInput>().enabled = false;
			hunter.transform.position = new Vector3(0, 0, 0);
			hunter.transform.rotation = Quaternion.identity;
			// The prey is 20 ahead on +z and the decoy 20 behind on -z.
			prey.transform.position = new Vector3(0, 0, 20);
			decoy.transform.position = new Vector3(0, 0, -20);
			Frames(2);
			var selector = hunter.targetSelector;
			Assert.Same(prey, selector.targetCar);
			Assert.True(selector.IsTargetCarInFrame);
			// 15 frames are half a second. At 2 / 1.5, about 1.33 a second, the lock reaches about
			// 0.67.
			Frames(15);
			// A bot locks at twice 1 / 1.5 s.
			Assert.InRange(selector.lockValue, 0.6f, 0.75f);

			// Out of sight the lock drains in 0.4 s, then the target is let go.
			float locked = selector.lockValue;
			// At (20, 0, -5) the prey is behind and to the side of the hunter, so the hunter no
			// longer sees it.
			prey.transform.position = new Vector3(20, 0, -5);
			Frames(3);
			Assert.False(selector.IsTargetCarInFrame);
			// Three frames are 0.1 s. Draining a full lock in 0.4 s is 2.5 a second, so 0.25 comes
			// off.
			Assert.Equal(locked - 0.25f, selector.lockValue, 2);
			// Ten more frames, a third of a second, empty the lock, and the target is dropped.
			Frames(10);
			Assert.Null(selector.targetCar);
		}

		[Fact]
		public void BotsSeeInAConeThatWidensUpCloseAndSpareAHurtNewPlayer()
		{
			// The health check at the end uses a player with three wins.
			Battle(wins: 3);
			HoldFire();
			var hunter = Bot("Sedan", Other(Me.Team));
			hunter.GetComponent<BotBrain>().enabled = false;
			hunter.GetComponent<VehicleBotInput>().enabled = false;
			hunter.transform.position = Vector3.zero;
			hunter.transform.rotation = Quaternion.identity;
			// Me faces back towards the hunter, which looks from the origin along +z.
			Me.transform.rotation = Quaternion.Euler(0, 180, 0);
			var selector = hunter.targetSelector;

			// 40 degrees off: out of sight at 28 m, in sight at 6 m.
			Me.transform.position = Quaternion.Euler(0, 40, 0) * Vector3.forward * 28;
			Frames(2);
			Assert.Null(selector.targetCar);
			Me.transform.position = Quaternion.Euler(0, 40, 0) * Vector3.forward * 6;
			Frames(2);
			// At 6 m, the same 40 degrees falls inside the widened cone.
			Assert.Same(Me, selector.targetCar);

			// Cut to a fifth of its health, Me is out of the hunter's frame two frames later.
			Me.damageable.hitpoints = 0.2f * Me.damageable.maxHitpoints;
			Frames(2);
			Assert.False(selector.IsTargetCarInFrame);
		}

		[Fact]
		public void ACarWithoutHitBoxIsNotSeen()
		{
			Battle();
			HoldFire();
			var other = Bots.Last(b => b.Team != Me.Team);
			other.transform.position = Me.transform.position + Me.transform.forward * 10;
			other.damageable.hitBox = null;
			// Without a hit box the car is not visible, even 10 m straight ahead of Me.
			Assert.False(Me.targetSelector.IsVisible(other));
		}
	}
}
