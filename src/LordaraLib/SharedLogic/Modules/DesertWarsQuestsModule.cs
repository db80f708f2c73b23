using System;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Quests. Regular ones fill a few slots, each a different quest: a claimed one gives way to a new quest that
	/// opens after its cooldown, and one quest a day may be swapped (rerolled) for another. Career ones come in
	/// steps: only the current step's quests progress; each is claimed once, and when all of a step's quests are
	/// claimed the step's own reward can be claimed, which opens the next step.
	/// </summary>
	public class DesertWarsQuestsModule : SharedLogicModule<QuestModuleState>
	{
		private const string RegularClass = "Regular";
		private const int RegularQuestCount = 3;
		private static readonly TimeSpan RerollCooldown = TimeSpan.FromDays(1);

		public readonly ModuleEvent OnListChanged = new ModuleEvent();
		public readonly ModuleEvent OnTimeUpdated = new ModuleEvent();
		public readonly ModuleEvent<QuestDef> OnQuestCompleted = new ModuleEvent<QuestDef>();
		/// <summary>A quest progressed: its id and its new Completed.</summary>
		public readonly ModuleEvent<string, float> OnQuestCompletedIncrement = new ModuleEvent<string, float>();
		public readonly ModuleEvent<string> OnQuestError = new ModuleEvent<string>();
		/// <summary>A reroll was refused: the time until the next one.</summary>
		public readonly ModuleEvent<TimeSpan> OnRerollFailed = new ModuleEvent<TimeSpan>();

		public DesertWarsQuestsModule()
		{
			RegisterCommand<DesertWarsQuestsModule_ClaimQuestReward, List<ChestsRewardDef>>(c => ClaimQuestReward(c.questId, c.doubled));
			RegisterCommand<DesertWarsQuestsModule_ClaimStepReward, List<ChestsRewardDef>>(c => ClaimStepReward(c.stepId));
			RegisterCommand<DesertWarsQuestsModule_RerollQuest>(c => RerollQuest(c.questId));
			RegisterCommand<DesertWarsQuestsModule_IncrementQuestByType>(c => IncrementQuestByTypeAndParam(c.questType, null, c.amount));
			RegisterCommand<DesertWarsQuestsModule_DebugIncrementQuestById>(c => IncrementQuests(q => q.Id == c.questId, c.amount));
		}

		public bool AnyCompletedQuests
		{
			get { return State.Quests.Any(q => IsClass(q, RegularClass) && IsReady(q)); }
		}

		public bool AnyCompletedCareerQuests
		{
			get { return State.Quests.Any(q => IsInCurrentStep(q) && IsReady(q)); }
		}

		public bool AnyCompleteSteps
		{
			get { return CanClaimStepReward(GetCurrentCareerStepId()); }
		}

		/// <summary>A detached copy of the quest's state, or null.</summary>
		public QuestState GetQuestStateCopy(string questId)
		{
			var q = Find(questId);
			if (q == null)
				return null;
			return new QuestState { Id = q.Id, Completed = q.Completed, Timestamp = q.Timestamp, RevenueUsed = q.RevenueUsed, AdditionalQuestParameter = q.AdditionalQuestParameter };
		}

		public List<QuestState> GetRegularQuests()
		{
			return State.Quests.Where(q => IsClass(q, RegularClass)).ToList();
		}

		/// <summary>Whether a reroll is allowed now and a quest of the class could take it.</summary>
		public bool HasQuestsToReroll(DateTime now, string questClass)
		{
			return RerollWait(now).Ticks <= 0 && State.Quests.Any(q => IsClass(q, questClass) && !IsDone(q) && !IsQuestInCooldown(now, q.Id));
		}

		/// <summary>Whether the quest waits out its cooldown (CooldownTime seconds from its Timestamp).</summary>
		public bool IsQuestInCooldown(DateTime now, string questId)
		{
			var q = Find(questId);
			return q != null && Def(q) != null && now.Ticks - q.Timestamp < TimeSpan.FromSeconds(Def(q).CooldownTime).Ticks;
		}

		public bool CanClaimQuestReward(string questId)
		{
			var q = Find(questId);
			return q != null && IsReady(q);
		}

		public bool CanClaimStepReward(string stepId)
		{
			if (stepId == null || stepId != GetCurrentCareerStepId())
				return false;
			return StepQuests(Defs.CareerStepDefs.First(s => s.Id == stepId)).All(id => Find(id) != null && Find(id).RevenueUsed);
		}

		/// <summary>The first step not claimed, or null when all are.</summary>
		public string GetCurrentCareerStepId()
		{
			var step = Defs.CareerStepDefs.FirstOrDefault(s => !State.CareerSteps.Any(c => c.Id == s.Id && c.Claimed));
			return step != null ? step.Id : null;
		}

		public IEnumerable<CareerStepState> CareerStepsStates()
		{
			return State.CareerSteps;
		}

		/// <summary>Progresses the open quests of the type whose item (if they name one) is the given one.</summary>
		public void IncrementQuestByTypeAndParam(string questType, string param, int amount)
		{
			IncrementQuests(q => Def(q).QuestType == questType &&
				(param == null || string.IsNullOrEmpty(q.AdditionalQuestParameter) || q.AdditionalQuestParameter == param), amount);
		}

		/// <summary>
		/// Brings the quests up to date: fills the empty regular slots, adds the career quests and the current
		/// step, and sets the level quests to the player's level.
		/// </summary>
		public void UpdateQuests()
		{
			bool changed = false;
			foreach (var step in Defs.CareerStepDefs)
			{
				foreach (var id in StepQuests(step).Where(id => Find(id) == null))
				{
					State.Quests.Add(new QuestState { Id = id });
					changed = true;
				}
			}
			var current = GetCurrentCareerStepId();
			if (current != null && !State.CareerSteps.Any(s => s.Id == current))
			{
				State.CareerSteps.Add(new CareerStepState { Id = current });
				changed = true;
			}

			int slots = Math.Min(RegularQuestCount, RegularDefs().Count());
			while (State.Quests.Count(q => IsClass(q, RegularClass)) < slots)
			{
				var quest = new QuestState();
				SetNewQuest(quest, null);
				State.Quests.Add(quest);
				changed = true;
			}

			int level = GetModule<ExperienceModule>().Level;
			foreach (var q in State.Quests.Where(q => IsOpen(q) && Def(q).QuestType == "ReachLevel" && q.Completed < level).ToList())
				Progress(q, level - q.Completed);

			if (changed)
				OnListChanged.Invoke();
			OnTimeUpdated.Invoke();
		}

		protected override void MakeDefaultState()
		{
			var first = Defs.CareerStepDefs.FirstOrDefault();
			if (first != null)
				State.CareerSteps.Add(new CareerStepState { Id = first.Id });
			foreach (var step in Defs.CareerStepDefs)
				State.Quests.AddRange(StepQuests(step).Select(id => new QuestState { Id = id }));
		}

		private List<ChestsRewardDef> ClaimQuestReward(string questId, bool doubled)
		{
			var q = Find(questId);
			if (q == null || !IsReady(q))
			{
				OnQuestError.Invoke("Quest reward can not be claimed: " + questId);
				return null;
			}

			var def = Def(q);
			var rewards = GiveRewards(doubled ? 2 : 1, def.RevenueId, def.RevenueId2);
			if (def.QuestClass == RegularClass)
			{
				SetNewQuest(q, q.Id);
				q.Timestamp = CommandTime.Ticks;
			}
			else
				q.RevenueUsed = true;
			OnListChanged.Invoke();
			return rewards;
		}

		private List<ChestsRewardDef> ClaimStepReward(string stepId)
		{
			if (!CanClaimStepReward(stepId))
			{
				OnQuestError.Invoke("Career step reward can not be claimed: " + stepId);
				return null;
			}

			var step = Defs.CareerStepDefs.First(s => s.Id == stepId);
			State.CareerSteps.First(s => s.Id == stepId).Claimed = true;
			var next = GetCurrentCareerStepId();
			if (next != null && !State.CareerSteps.Any(s => s.Id == next))
				State.CareerSteps.Add(new CareerStepState { Id = next });
			var rewards = GiveRewards(1, step.RewardId, step.RewardId2);
			OnListChanged.Invoke();
			return rewards;
		}

		private void RerollQuest(string questId)
		{
			var q = Find(questId);
			if (q == null || !IsClass(q, RegularClass) || IsDone(q) || IsQuestInCooldown(CommandTime, questId))
			{
				OnQuestError.Invoke("Quest can not be rerolled: " + questId);
				return;
			}
			var wait = RerollWait(CommandTime);
			if (wait.Ticks > 0)
			{
				OnRerollFailed.Invoke(wait);
				return;
			}
			if (!RegularDefs().Any(d => d.Id != q.Id && Find(d.Id) == null))
			{
				OnQuestError.Invoke("No other quest to reroll to: " + questId);
				return;
			}

			SetNewQuest(q, null);
			State.RerollTime = CommandTime.Ticks;
			OnListChanged.Invoke();
		}

		/// <summary>Gives the rewards (each multiplied) and returns what was given.</summary>
		private List<ChestsRewardDef> GiveRewards(int multiplier, params string[] rewardIds)
		{
			var rewards = new List<ChestsRewardDef>();
			foreach (var id in rewardIds.Where(id => !string.IsNullOrEmpty(id)))
			{
				var def = Defs.ChestsRewardDefDict[id];
				var reward = new ChestsRewardDef { Id = def.Id, ItemType = def.ItemType, ItemId = def.ItemId, Amount = def.Amount * multiplier };
				GetModule<MoneyModule>().AddReward(reward);
				rewards.Add(reward);
			}
			return rewards;
		}

		/// <summary>
		/// Makes the slot a new regular quest: one not in another slot (the slot's own kept as the last choice),
		/// with a car or weapon the player has for the quests that name one.
		/// </summary>
		private void SetNewQuest(QuestState slot, string fallbackId)
		{
			var random = new Random(unchecked((int)CommandTime.Ticks) + State.Quests.Count);
			var candidates = RegularDefs().Where(d => d.Id != slot.Id && Find(d.Id) == null).ToList();
			var def = candidates.Count > 0 ? candidates[random.Next(candidates.Count)] : Defs.QuestDefDict[fallbackId];

			slot.Id = def.Id;
			slot.Completed = 0;
			slot.Timestamp = 0;
			slot.RevenueUsed = false;
			slot.AdditionalQuestParameter = "";
			List<string> items = null;
			if (def.QuestType == "DependsOnCar")
				items = Defs.CarDefs.Where(c => c.IsInGame && GetModule<CarsModule>().IsCarUnlocked(c.Id)).Select(c => c.Name).ToList();
			else if (def.QuestType == "DependsOnGun")
				items = Defs.WeaponDefs.Where(w => GetModule<WeaponsModule>().IsWeaponUnlocked(w.Id)).Select(w => w.Name).ToList();
			if (items != null && items.Count > 0)
				slot.AdditionalQuestParameter = items[random.Next(items.Count)];
		}

		/// <summary>Progresses the matching open quests.</summary>
		private void IncrementQuests(Func<QuestState, bool> match, int amount)
		{
			foreach (var q in State.Quests.Where(q => IsOpen(q) && match(q)).ToList())
				Progress(q, amount);
		}

		/// <summary>Whether the quest can progress: not done, out of cooldown, and for a career one in the current step.</summary>
		private bool IsOpen(QuestState q)
		{
			return Def(q) != null && !IsDone(q) && !IsQuestInCooldown(CommandTime, q.Id) && (IsClass(q, RegularClass) || IsInCurrentStep(q));
		}

		private void Progress(QuestState q, float amount)
		{
			q.Completed += amount;
			OnQuestCompletedIncrement.Invoke(q.Id, q.Completed);
			if (IsDone(q))
				OnQuestCompleted.Invoke(Def(q));
		}

		private TimeSpan RerollWait(DateTime now)
		{
			return State.RerollTime == 0 ? TimeSpan.Zero : new TimeSpan(State.RerollTime + RerollCooldown.Ticks - now.Ticks);
		}

		private IEnumerable<QuestDef> RegularDefs()
		{
			return Defs.QuestDefs.Where(d => d.QuestClass == RegularClass);
		}

		private static IEnumerable<string> StepQuests(CareerStepDef step)
		{
			return new[] { step.Quest1, step.Quest2, step.Quest3 }.Where(id => !string.IsNullOrEmpty(id));
		}

		private bool IsInCurrentStep(QuestState q)
		{
			var current = GetCurrentCareerStepId();
			return current != null && StepQuests(Defs.CareerStepDefs.First(s => s.Id == current)).Contains(q.Id);
		}

		private QuestState Find(string questId)
		{
			return State.Quests.FirstOrDefault(q => q.Id == questId);
		}

		private QuestDef Def(QuestState q)
		{
			QuestDef def;
			return Defs.QuestDefDict.TryGetValue(q.Id, out def) ? def : null;
		}

		private bool IsClass(QuestState q, string questClass)
		{
			var def = Def(q);
			return def != null && def.QuestClass == questClass;
		}

		private bool IsDone(QuestState q)
		{
			return q.Completed >= Def(q).Amount;
		}

		private bool IsReady(QuestState q)
		{
			return Def(q) != null && IsDone(q) && !q.RevenueUsed;
		}
	}
}
