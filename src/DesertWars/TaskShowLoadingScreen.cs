using LordaraLib.TaskQueueLib;
using LordaraLib.UI;
using UnityDI;

namespace DesertWars
{
	/// <summary>
	/// Shows the loading screen over everything, its bar bound at once to the given load task so that it does
	/// not show the previous load's progress. levelName names the scene being loaded.
	/// </summary>
	public class TaskShowLoadingScreen : Task
	{
		[Dependency] private Gui _gui;

		private readonly TaskLoadScene _loadScene;
		private readonly string _levelName;

		public TaskShowLoadingScreen(TaskLoadScene loadScene, string levelName)
		{
			_loadScene = loadScene;
			_levelName = levelName;
		}

		public override void Run()
		{
			ContainerHolder.Container.BuildUp(this);
			var screen = _gui.Show<LoadingScreen>(GuiScreenType.Overlay, false);
			screen.GetProgress = () => _loadScene.progress;
			UnityEngine.Debug.Log("Loading " + _levelName);
			OnComplete(this);
		}
	}
}
