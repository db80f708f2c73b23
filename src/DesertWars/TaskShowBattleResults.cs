/*
 * Queue step that opens the results dialog when battle results exist. Dependencies are injected
 * when the task runs, not when it is built. Completion is reported straight away, whether or not a
 * dialog was shown, without waiting for it to close.
 */
using LordaraLib.ServerShared;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.LogicSubsystem;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.TaskQueueLib;
using LordaraLib.UI;
using LordaraLib.Utils;
using static LordaraLib.SharedLogicClient.SharedLogicCommand.BattleResultsModule;
using static LordaraLib.SharedLogicClient.FormulaCalculator;
using ExitGames.Client.Photon;
using UnityDI;
using UnityEngine;
using System;
using Random = UnityEngine.Random;

namespace DesertWars
{
    public class TaskShowBattleResults : Task
    {
        [Dependency] private Gui _gui;
        [Dependency] private BattleResultsModule _battleResultsModule;
        public TaskShowBattleResults()
        {
        }

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            // With no recorded results, nothing is shown and the task still completes.
            if (_battleResultsModule.Results != null)
            {
                _gui.Show<ResultsScreen>(GuiScreenType.Dialog);
            }

            OnComplete(this);
        }
    }
}
