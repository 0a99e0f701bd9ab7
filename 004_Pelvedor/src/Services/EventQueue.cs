using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// Work of a service that runs later on the main loop, one after another.
	/// </summary>
	internal class EventQueue
	{
		string name;

		public EventQueue(string name)
		{
			this.name = name;
		}

		public void QueueAction(Action action)
		{
			TaskQueue.EnqueueTask(name, n => action(), false);
		}
	}
}
