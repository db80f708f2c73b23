using System;
using System.Collections.Generic;

namespace LordaraLib.TaskQueueLib
{
	/// <summary>
	/// Runs its tasks in the order they were added, each after the previous one has completed, then
	/// calls OnQueueComplete.
	/// </summary>
	public class TaskQueue
	{
		private readonly Queue<Task> _tasks = new Queue<Task>();

		public Action OnQueueComplete;

		public void AddTask(Task task)
		{
			_tasks.Enqueue(task);
		}

		public void RunQueue()
		{
			if (_tasks.Count == 0)
			{
				if (OnQueueComplete != null)
					OnQueueComplete();
				return;
			}
			var task = _tasks.Dequeue();
			task.Completed = finished => RunQueue();
			task.Run();
		}
	}
}
