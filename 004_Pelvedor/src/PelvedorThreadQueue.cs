using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Work run on a worker thread: first the work items in the order added, then the thread
	/// actions they (or anyone) added, in that order; then the completion, or the failure handler
	/// when a step throws.
	/// </summary>
	internal class PelvedorThreadQueue
	{
		readonly List<Action<Action<ProgressCallback, object>, Action>> work = new List<Action<Action<ProgressCallback, object>, Action>> ();
		readonly Queue<Action> threadActions = new Queue<Action> ();
		int done;

		/// <summary>
		/// Adds a work item. It is given a progress step, which calls the given callback with the
		/// share of the items done and the given state as message, and a step to call when it is
		/// done; it also counts as done when it returns.
		/// </summary>
		internal void Add (Action<Action<ProgressCallback, object>, Action> item)
		{
			lock (work)
				work.Add (item);
		}

		internal void AddThreadAction (Action action)
		{
			lock (threadActions)
				threadActions.Enqueue (action);
		}

		internal void ExecuteAsync (Action completed, Action<object, IDataRequest> failed)
		{
			Task.Run (() => {
				try {
					for (int i = 0; i < work.Count; i++) {
						work [i] (Progress, delegate { });
						done = i + 1;
					}
					while (true) {
						Action action;
						lock (threadActions) {
							if (threadActions.Count == 0)
								break;
							action = threadActions.Dequeue ();
						}
						action ();
					}
				} catch (Exception ex) {
					if (failed != null)
						failed (ex, null);
					return;
				}
				if (completed != null)
					completed ();
			});
		}

		void Progress (ProgressCallback callback, object state)
		{
			if (callback != null)
				callback (work.Count == 0 ? 100 : done * 100 / work.Count, state as string);
		}
	}
}
