/*
 * Reports gameplay, connection, shop and tutorial moments to Unity Analytics. Each public method
 * only fixes an event name and its keys, then passes them interleaved with its arguments to Send.
 * Send pairs them into the dictionary that Analytics.CustomEvent takes. No state is kept between
 * calls.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace DesertWars
{
	/// <summary>
	/// The game's analytics: each call sends one custom event with its arguments as the event's parameters.
	/// </summary>
	public static class GameStatistics
	{
		public static void OnTutorialStatStep(string step)
		{
			Send("tutorial_step", "step", step);
		}

		public static void OnUnableToConnect(string cause)
		{
			Send("unable_to_connect", "cause", cause);
		}

		public static void OnDisconneect(string cause)
		{
			Send("disconnect", "cause", cause);
		}

		public static void OnBattleStarted(string carId, string weaponId, int carLevel, int weaponLevel, string mode, int bots,
			int startedMatches, int sessions)
		{
			// Ints, bools and floats are boxed as objects and reach the dictionary with their own
			// types, not as text.
			Send("battle_started", "car", carId, "weapon", weaponId, "car_level", carLevel, "weapon_level", weaponLevel,
				"mode", mode, "bots", bots, "started_matches", startedMatches, "sessions", sessions);
		}

		public static void OnBattleEnded(string carId, string weaponId, string mode, bool victory, int seconds, int score,
			int frags, int deaths, int startedMatches)
		{
			Send("battle_ended", "car", carId, "weapon", weaponId, "mode", mode, "victory", victory, "seconds", seconds,
				"score", score, "frags", frags, "deaths", deaths, "started_matches", startedMatches);
		}

		public static void OnBattleEndedExt(float damage, float firstEncounterTime, int encounterCounter, float averageFps,
			float lowestFps, int criticalFpsCount, int startedMatches)
		{
			// started_matches is sent with every battle, kill and death event here.
			Send("battle_ended_ext", "damage", damage, "first_encounter_time", firstEncounterTime, "encounters", encounterCounter,
				"average_fps", averageFps, "lowest_fps", lowestFps, "critical_fps_count", criticalFpsCount,
				"started_matches", startedMatches);
		}

		public static void OnBattleAbandoned(int seconds, string type, int frags, int deaths, int score, string carId,
			string weaponId, int startedMatches)
		{
			Send("battle_abandoned", "seconds", seconds, "type", type, "frags", frags, "deaths", deaths, "score", score,
				"car", carId, "weapon", weaponId, "started_matches", startedMatches);
		}

		public static void OnKill(string carId, string weaponId, int carLevel, int weaponLevel, string mode, float distance,
			string victimCarId, int startedMatches)
		{
			Send("kill", "car", carId, "weapon", weaponId, "car_level", carLevel, "weapon_level", weaponLevel, "mode", mode,
				"distance", distance, "victim_car", victimCarId, "started_matches", startedMatches);
		}

		public static void OnDeath(string carId, string weaponId, int lifeSeconds, int score, int startedMatches)
		{
			Send("death", "car", carId, "weapon", weaponId, "life_seconds", lifeSeconds, "score", score,
				"started_matches", startedMatches);
		}

		public static void OnShopItemClick(string itemId, string from, int sessions)
		{
			Send("shop_item_click", "item", itemId, "from", from, "sessions", sessions);
		}

		public static void OnVideoWatched(string screen, string reason, string itemId)
		{
			Send("video_watched", "screen", screen, "reason", reason, "item", itemId);
		}

		public static void OnCareerQuestClaimed(string questId)
		{
			Send("career_quest_claimed", "quest", questId);
		}

		/// <summary>
		/// keysAndValues alternates key, value, key, value. For Send("death", "car", "c1", "score",
		/// 7) the loop runs at i = 0 and i = 2 and builds {car: "c1", score: 7}.
		/// </summary>
		private static void Send(string eventName, params object[] keysAndValues)
		{
			var data = new Dictionary<string, object>();
			// The bound i + 1 < Length stops before an unpaired last key, so with five items the
			// fifth is dropped. With no items the event goes out with an empty dictionary.
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
				data[(string)keysAndValues[i]] = keysAndValues[i + 1];
			// Whatever CustomEvent returns is ignored, so a rejected event goes unnoticed here.
			Analytics.CustomEvent(eventName, data);
		}
	}
}
