using System;

namespace LordaraLib.TaskQueueLib
{
	/// <summary>
	/// One step of a TaskQueue. Run starts the work; the task calls OnComplete(this) when it has finished,
	/// at once or on a later frame.
	/// </summary>
	public abstract class Task
	{
		internal Action<Task> Completed;

		public abstract void Run();

		protected void OnComplete(Task task)
		{
			var completed = Completed;
			Completed = null;
			if (completed != null)
				completed(task);
		}
	}
}
