/*
 * Gathers the local player's battle numbers into BattleResult and measures how the battle ran.
 * OnNewBattleStarted resets all counters and opens the battle; OnDamage (only when the player's
 * car dealt it) and OnDamageReceived both feed OnEncounter, which counts fights. While the battle
 * is open, Update samples the frame rate over each second of unscaled time. OnBattleEnd closes the
 * battle and logs a summary. CheckForMVP reads MostKills, so SetMostKills must come before it.
 */
using S;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The local player's numbers of the current battle, gathered into BattleResult, and how the battle ran: when the
	/// first fight began (seconds from the start), how many fights there were (a fight ends after EncounterGap seconds
	/// without damage to or from the player) and the frame rate, measured each second.
	/// </summary>
	public class BattleResultsCollector : MonoBehaviour
	{
		private const float EncounterGap = 5f;
		private const float CriticalFps = 20f;

		public BattleResult BattleResult = new BattleResult();
		public float firstEncounterTime;
		public int encounterCounter;
		public float averageFps;
		public float lowestFps;
		public int criticalFpsCount;

		private bool _inBattle;
		private float _battleStart;
		private float _lastDamageTime;
		private float _fpsTime;
		private float _secondTime;
		private int _frames;
		private int _secondFrames;
		private int _smashedBoxes;
		private int _killsUnderBonus;

		public void OnNewBattleStarted()
		{
			BattleResult = new BattleResult();
			firstEncounterTime = 0f;
			encounterCounter = 0;
			averageFps = 0f;
			lowestFps = 0f;
			criticalFpsCount = 0;
			_smashedBoxes = _killsUnderBonus = 0;
			_frames = _secondFrames = 0;
			_fpsTime = _secondTime = 0f;
			_battleStart = Time.time;
			// Negative infinity makes the first damage of a battle always start a fight.
			_lastDamageTime = float.NegativeInfinity;
			_inBattle = true;
		}

		public void OnDamageReceived(float amount)
		{
			OnEncounter();
		}

		public void OnDamage(int damagerViewId, int amount)
		{
			// Without a player car, or for damage from another car, nothing is counted.
			if (CarScript.Player == null || CarScript.Player.ViewId != damagerViewId)
				return;
			BattleResult.Damage += amount;
			OnEncounter();
		}

		public void OnKill()
		{
			BattleResult.Destroyed++;
		}

		public void OnDeath()
		{
			BattleResult.Deaths++;
		}

		public void KillUnderBonus()
		{
			_killsUnderBonus++;
		}

		public void OnPickup()
		{
			BattleResult.Collected++;
		}

		public void SmashBoxes(int count)
		{
			_smashedBoxes += count;
		}

		public void SetMostKills(bool mostKills)
		{
			BattleResult.MostKills = mostKills;
		}

		public void SetMostPickups(bool mostPickups)
		{
			BattleResult.MostPickups = mostPickups;
		}

		/// <summary>The most valuable player has the most kills and more kills than deaths.</summary>
		public void CheckForMVP()
		{
			// Most kills with 3 kills and 3 deaths is not MVP; 4 kills would be.
			BattleResult.MVP = BattleResult.MostKills && BattleResult.Destroyed > BattleResult.Deaths;
		}

		public void OnBattleEnd(bool victory)
		{
			BattleResult.Victory = victory;
			_inBattle = false;
			// Skipped when no frame was timed, to avoid dividing by zero.
			if (_fpsTime > 0f)
				averageFps = _frames / _fpsTime;
			Debug.Log(string.Format("Battle results: victory {0}, kills {1} ({2} under bonus), deaths {3}, damage {4}, collected {5}, boxes {6}, fights {7}, fps {8:0.0} (lowest {9:0.0})",
				victory, BattleResult.Destroyed, _killsUnderBonus, BattleResult.Deaths, BattleResult.Damage, BattleResult.Collected, _smashedBoxes,
				encounterCounter, averageFps, lowestFps));
		}

		private void OnEncounter()
		{
			if (!_inBattle)
				return;
			// Damage at 10 s and 13 s is one fight; the next at 19 s (6 s gap) starts a second
			// one.
			if (Time.time - _lastDamageTime > EncounterGap)
			{
				if (encounterCounter == 0)
					firstEncounterTime = Time.time - _battleStart;
				encounterCounter++;
			}
			_lastDamageTime = Time.time;
		}

		private void Update()
		{
			if (!_inBattle)
				return;
			_frames++;
			_secondFrames++;
			_fpsTime += Time.unscaledDeltaTime;
			_secondTime += Time.unscaledDeltaTime;
			// Example: 55 frames in 1.1 s gives a 50 fps sample.
			if (_secondTime < 1f)
				return;
			float fps = _secondFrames / _secondTime;
			// A lowestFps of 0 means no sample yet, so the first sample sets it.
			if (lowestFps == 0f || fps < lowestFps)
				lowestFps = fps;
			if (fps < CriticalFps)
				criticalFpsCount++;
			averageFps = _frames / _fpsTime;
			_secondFrames = 0;
			_secondTime = 0f;
		}
	}
}
