using System;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>The premium account: from a start to an end time; bought packs add their days to it.</summary>
	public class PremiumModule : SharedLogicModule<PremiumModuleState>
	{
		/// <summary>A premium player's chests open in this share of their time (20% faster).</summary>
		public const float ChestOpenTimeFactor = 0.8f;

		public readonly ModuleEvent OnBuyPremium = new ModuleEvent();

		/// <summary>The time left, zero when there is no premium.</summary>
		public TimeSpan TimeToFinish(DateTime now)
		{
			var left = new TimeSpan(State.EndTime - now.Ticks);
			return left.Ticks > 0 ? left : TimeSpan.Zero;
		}

		/// <summary>The share of the premium time used, 0 to 1; 1 when there is none.</summary>
		public float NormalizedProgress(DateTime now)
		{
			var length = State.EndTime - State.StartTime;
			if (length <= 0)
				return 1f;
			var progress = (float)((double)(now.Ticks - State.StartTime) / length);
			return progress < 0f ? 0f : progress > 1f ? 1f : progress;
		}

		/// <summary>Adds the pack's days after the current premium, or from now when there is none.</summary>
		public void AddPremium(PremiumPackDef pack)
		{
			var now = CommandTime.Ticks;
			if (State.EndTime <= now)
			{
				State.StartTime = now;
				State.EndTime = now;
			}
			State.EndTime += TimeSpan.FromDays(pack.Duration).Ticks;
			OnBuyPremium.Invoke();
		}
	}
}
