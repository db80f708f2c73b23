using System;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogicBase;
using MessagePack;
using UnityDI;
using UnityEngine;

namespace LordaraLib.SharedLogicClient
{
	/// <summary>
	/// Runs the player's commands: on the local SharedLogicCore at SharedTime.Now, then queued for the profile
	/// server through the RequestQueue (when there is one).
	/// </summary>
	public class CommandProcessor : MonoBehaviour
	{
		[Dependency] private SharedLogicCore _core;
		[Dependency] private RequestQueue _requestQueue;
		[Dependency] private SharedTime _sharedTime;

		public static TResult Process<TResult, TCommand>(TCommand command)
		{
			return ContainerHolder.Container.Resolve<CommandProcessor>().Run<TResult, TCommand>(command);
		}

		private TResult Run<TResult, TCommand>(TCommand command)
		{
			if (_core == null)
				ContainerHolder.Container.BuildUp(this);

			var time = _sharedTime != null ? _sharedTime.Now : DateTime.UtcNow;
			var result = _core.Process<TResult, TCommand>(command, time);
			if (_requestQueue != null)
			{
				_requestQueue.Enqueue(new Command
				{
					Name = typeof(TCommand).Name,
					Data = MessagePackSerializer.Serialize(command),
					Time = time
				}, _core);
			}
			return result;
		}
	}
}
