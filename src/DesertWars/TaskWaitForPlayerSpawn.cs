/*
 * Completes only once the player's car exists. The injected UpdateProvider runs a coroutine that
 * checks CarScript.Player every frame. If the player never spawns, the task never completes and
 * the queue stops here.
 */
using System.Collections;
using LordaraLib.TaskQueueLib;
using LordaraLib.Utils;
using UnityEngine;
using UnityDI;
using LordaraLib.UI;
using LordaraLib.SharedLogic.LogicSubsystem;
using UnityEngine.SceneManagement;

namespace DesertWars
{
    public class TaskWaitForPlayerSpawn : Task
    {
        [Dependency] private UpdateProvider _updateProvider;
        private float _delay;
        public TaskWaitForPlayerSpawn()
        {
        }

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            _updateProvider.StartCoroutine(DelayedComplete());
        }

        private IEnumerator DelayedComplete()
        {
            // Checks once per frame and does not time out.
            while (CarScript.Player == null)
            {
                yield return null;
            }
            OnComplete(this);
        }
    }
}
