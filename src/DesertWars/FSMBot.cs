namespace DesertWars
{
	/// <summary>
	/// The bot's state machine. Idle until the first respawn; Patrol heads for the bot's random point,
	/// ChooseTarget and CheckPickables decide at once (their entry handlers raise the next event), the other
	/// states chase their target until it is reached, collected or dead. Any event that does not match the
	/// current state is ignored. ProcessEvent may be called again from OnEnterState: the state is switched
	/// before OnEnterState runs, so a nested call starts from the new state.
	/// </summary>
	public class FSMBot
	{
		public enum FsmState
		{
			Idle,
			Patrol,
			CheckPickables,
			ChooseTarget,
			MoveCloserToPlayer,
			AttackTarget,
			CollectBarrel
		}

		public enum FsmEvent
		{
			respawn,
			timeout,
			target_reached,
			pickable_found,
			pickable_not_found,
			target_not_found,
			attack,
			collect,
			collected,
			target_dead,
			too_far_from_real_player,
			on_damage
		}

		public System.Action<FsmState> OnEnterState = state => { };

		public FsmState state { get; private set; }

		public void ProcessEvent(FsmEvent evt)
		{
			// From any state: a respawn starts over with patrolling, a hit from an enemy turns on the attacker.
			if (evt == FsmEvent.respawn)
			{
				SwitchToState(FsmState.Patrol);
				return;
			}
			if (evt == FsmEvent.on_damage && state != FsmState.Idle)
			{
				SwitchToState(FsmState.AttackTarget);
				return;
			}

			switch (state)
			{
				case FsmState.Patrol:
					if (evt == FsmEvent.target_reached)
						SwitchToState(FsmState.CheckPickables);
					else if (evt == FsmEvent.timeout)
						SwitchToState(FsmState.ChooseTarget);
					break;

				case FsmState.CheckPickables:
					if (evt == FsmEvent.pickable_found)
						SwitchToState(FsmState.ChooseTarget);
					else if (evt == FsmEvent.pickable_not_found)
						SwitchToState(FsmState.MoveCloserToPlayer);
					break;

				case FsmState.ChooseTarget:
					if (evt == FsmEvent.attack)
						SwitchToState(FsmState.AttackTarget);
					else if (evt == FsmEvent.collect)
						SwitchToState(FsmState.CollectBarrel);
					else if (evt == FsmEvent.target_not_found)
						SwitchToState(FsmState.Patrol);
					break;

				case FsmState.MoveCloserToPlayer:
					if (evt == FsmEvent.target_reached)
						SwitchToState(FsmState.ChooseTarget);
					break;

				case FsmState.AttackTarget:
					if (evt == FsmEvent.target_dead)
						SwitchToState(FsmState.ChooseTarget);
					else if (evt == FsmEvent.too_far_from_real_player)
						SwitchToState(FsmState.MoveCloserToPlayer);
					break;

				case FsmState.CollectBarrel:
					if (evt == FsmEvent.collected)
						SwitchToState(FsmState.ChooseTarget);
					break;
			}
		}

		private void SwitchToState(FsmState newState)
		{
			state = newState;
			OnEnterState(state);
		}
	}
}
