/*
 * Game-flow state machine driven by ProcessEvent. Loading goes to MainMenu on Loaded, MainMenu
 * goes to InGame on RaceStarted, InGame goes to PostMatch on RaceEnded, and PostMatch goes back to
 * InGame on RaceStarted or to MainMenu on MatchFinished. Any other event in any state is ignored.
 * Each switch calls OnExitState with the old state, then OnEnterState with the new one.
 */
using System;
using DesertWars;
using DesertWars.GameplayTesting;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.UI;
using LordaraLib.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.Advertisements;
using GameState = TestPlugins.DesertWars.Protobuff.GameState;
using TestPlugins.DesertWars.Protobuff;
using Action = System.Action;
using Random = UnityEngine.Random;

public class GameStateFSM
{
	public enum FsmState
	{
		Entry,
		AnyState,
		Loading,
		MainMenu,
		PostMatch,
		InGame
	}

	public enum FsmEvent
	{
		Start,
		Loaded,
		RaceStarted,
		MatchFinished,
		RaceEnded
	}

	/// <summary>
	/// The no-op defaults let SwitchToState call the handlers without a null check; assigning null
	/// to either one would make transitions throw.
	/// </summary>
	public System.Action<FsmState> OnEnterState = state => { };
	public System.Action<FsmState> OnExitState  = state => { };

	public GameStateFSM()
	{
		// Set directly rather than through SwitchToState, so OnEnterState is not raised for the
		// initial Loading state.
		state = FsmState.Loading;
	}


	public FsmState state { get; private set; }

	public void ProcessEvent(FsmEvent evt)
	{
		switch (state)
		{
			case FsmState.Loading:
				if (evt == FsmEvent.Loaded)
					SwitchToState(FsmState.MainMenu);
				break;

			case FsmState.MainMenu:
				if (evt == FsmEvent.RaceStarted)
					SwitchToState(FsmState.InGame);
				break;

			case FsmState.PostMatch:
				switch (evt)
				{
					case FsmEvent.RaceStarted:
						SwitchToState(FsmState.InGame);
						break;
					case FsmEvent.MatchFinished:
						SwitchToState(FsmState.MainMenu);
						break;
				}

					break;

			case FsmState.InGame:
				if (evt == FsmEvent.RaceEnded)
					SwitchToState(FsmState.PostMatch);
				break;
		}
	}

	private void SwitchToState(FsmState newState)
	{
		OnExitState(state);
		state = newState;
		OnEnterState(state);
	}
}
