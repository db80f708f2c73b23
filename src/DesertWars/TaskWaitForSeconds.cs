/*
 * Delays the queue by a fixed number of seconds. It starts a coroutine on the injected
 * UpdateProvider and uses WaitForSecondsRealtime, so Time.timeScale does not affect it. For
 * example, 0.7 still waits 0.7 real seconds while the game is paused.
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
    public class TaskWaitForSeconds : Task
    {
        [Dependency] private UpdateProvider _updateProvider;
        private float _delay;
        public TaskWaitForSeconds(float delay)
        {
            // Stored here and read only when the coroutine runs.
            _delay = delay;
        }

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            _updateProvider.StartCoroutine(DelayedComplete());
        }

        private IEnumerator DelayedComplete()
        {
            yield return new WaitForSecondsRealtime(_delay);
            OnComplete(this);
        }
        
        
    }
}
