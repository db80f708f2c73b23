using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogicClient;
using LordaraLib.TaskQueueLib;
using UnityDI;

namespace DesertWars
{
	/// <summary>
	/// Loads the player's state (from the profile server, or from this machine with Config.UseLocalState; a new
	/// player starts from the definitions) and registers the shared logic holding it, as TaskInitDependencyInjection
	/// expects SharedLogicCore and ISharedLogic to be registered elsewhere.
	/// </summary>
	public class TaskLoadSharedLogic : Task
	{
		[Dependency] private RequestQueue _requestQueue;
		[Dependency] private Definitions _definitions;

		public override void Run()
		{
			ContainerHolder.Container.BuildUp(this);
			_requestQueue.LoadState(profile =>
			{
				var core = new SharedLogicCore(_definitions, profile);
				ContainerHolder.Container.RegisterCustom<SharedLogicCore>(() => core);
				ContainerHolder.Container.RegisterCustom<ISharedLogic>(() => core);
				SharedLogicCommand.GameStatisticsModule.AddNewSession();
				OnComplete(this);
			});
		}
	}
}
