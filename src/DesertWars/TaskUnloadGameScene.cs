/*
 * Unloads the current active scene asynchronously on a coroutine run by the injected
 * UpdateProvider. It then makes "Main" the active scene, loading it if it is not already loaded,
 * and reports completion. Later tasks in the queue run only after the unload has finished.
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
    public class TaskUnloadGameScene : Task
    {
        [Dependency] private UpdateProvider _updateProvider;
        
        public TaskUnloadGameScene()
        {
        }

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);
            _updateProvider.StartCoroutine(UnloadScene());
        }
        
        private IEnumerator UnloadScene()
        {
            Scene scene = SceneManager.GetActiveScene();
            // Unloads by build index and waits for the async operation to finish.
            yield return SceneManager.UnloadSceneAsync(scene.buildIndex);
            
            var menu = SceneManager.GetSceneByName("Main");
            if (!menu.isLoaded)
            {
                // LoadScene in single mode replaces every loaded scene and takes effect on the
                // next frame, after OnComplete has already run.
                SceneManager.LoadScene("Main");
            }
            else
            {
                SceneManager.SetActiveScene(menu);
            }
            
            OnComplete(this);
        }
    }
}
