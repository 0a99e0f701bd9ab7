// Stand-in of the iOS SDK: the main thread's run loop, a queue of work run in order by the host.
using System;
using System.Collections.Generic;

namespace Foundation
{
	public class NSRunLoop : NSObject
	{
		static readonly object gate = new object ();
		static readonly Queue<Action> queue = new Queue<Action> ();

		public static NSRunLoop Main { get; } = new NSRunLoop ();
		public static NSRunLoop Current => Main;

		public void Enqueue (Action action)
		{
			lock (gate)
				queue.Enqueue (action);
		}

		public bool HasPendingWork {
			get { lock (gate) return queue.Count > 0; }
		}

		/// <summary>Runs one queued item; false when nothing was queued.</summary>
		public bool RunOnce ()
		{
			Action next;
			lock (gate) {
				if (queue.Count == 0)
					return false;
				next = queue.Dequeue ();
			}
			next ();
			return true;
		}

		/// <summary>Runs queued work until the queue is empty.</summary>
		public void RunUntilIdle ()
		{
			while (RunOnce ()) {
			}
		}
	}
}
