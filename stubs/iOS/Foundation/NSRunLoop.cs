// Stand-in of the iOS SDK: the main thread's run loop, a queue of work run in order by the host, and its timers.
// Time on the loop is virtual: when nothing is queued, the clock jumps to the next one-shot timer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Foundation
{
	public class NSRunLoop : NSObject
	{
		static readonly object gate = new object ();
		static readonly Queue<Action> queue = new Queue<Action> ();
		static readonly List<NSTimer> timers = new List<NSTimer> ();
		static int running;
		static int pumping;

		public static NSRunLoop Main { get; } = new NSRunLoop ();
		public static NSRunLoop Current => Main;

		/// <summary>The loop's clock in seconds since the program started; it only moves forward when a timer is due.</summary>
		public double Now { get; private set; }

		public void Enqueue (Action action)
		{
			lock (gate) {
				queue.Enqueue (action);
				Monitor.PulseAll (gate);
			}
		}

		/// <summary>Runs the action on the main loop and waits for it, as iOS does, when the loop is running or
		/// taking work (RunUntilDone) on another thread; otherwise it is queued. A wait ends unfinished once the
		/// loop has taken no work for a second (the action then runs when it runs again).</summary>
		internal void Invoke (Action action)
		{
			if (Volatile.Read (ref running) == 0 && Volatile.Read (ref pumping) == 0) {
				Enqueue (action);
				return;
			}
			var done = new ManualResetEventSlim ();
			Exception error = null;
			Enqueue (() => {
				try {
					action ();
				} catch (Exception e) {
					error = e;
				} finally {
					done.Set ();
				}
			});
			var idle = 0;
			while (!done.Wait (50)) {
				if (Volatile.Read (ref running) == 0 && Volatile.Read (ref pumping) == 0) {
					if (++idle >= 20)
						return;
				} else
					idle = 0;
			}
			if (error != null)
				throw error;
		}

		public void AddTimer (NSTimer timer, NSString forMode) => AddTimer (timer);
		public void AddTimer (NSTimer timer, NSRunLoopMode forMode) => AddTimer (timer);

		internal void AddTimer (NSTimer timer)
		{
			lock (gate) {
				if (!timers.Contains (timer)) {
					timer.FireTime = Now + Math.Max (0, timer.TimeInterval);
					timers.Add (timer);
				}
				Monitor.PulseAll (gate);
			}
		}

		internal void RemoveTimer (NSTimer timer)
		{
			lock (gate)
				timers.Remove (timer);
		}

		public bool HasPendingWork {
			get { lock (gate) return queue.Count > 0; }
		}

		/// <summary>True while a one-shot timer waits to fire.</summary>
		public bool HasPendingTimers {
			get { lock (gate) return timers.Any (t => !t.Repeats); }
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
			Run (next);
			return true;
		}

		/// <summary>Fires the next timer that is due by the next one-shot timer, moving the clock to it;
		/// false when no one-shot timer is pending.</summary>
		public bool FireNextTimer ()
		{
			NSTimer next;
			lock (gate) {
				var oneShot = timers.Where (t => !t.Repeats).OrderBy (t => t.FireTime).FirstOrDefault ();
				if (oneShot == null)
					return false;
				next = TakeTimerDueBy (oneShot.FireTime);
			}
			Run (next.Fire);
			return true;
		}

		/// <summary>Takes the earliest timer due by the time (the caller holds the gate), moving the clock to
		/// it: a repeating one is set to its next time, a one-shot one leaves the loop; null when none is due.</summary>
		NSTimer TakeTimerDueBy (double time)
		{
			var next = timers.Where (t => t.FireTime <= time).OrderBy (t => t.FireTime).FirstOrDefault ();
			if (next == null)
				return null;
			if (next.FireTime > Now)
				Now = next.FireTime;
			if (next.Repeats)
				next.FireTime = Now + Math.Max (next.TimeInterval, 0.001);
			else
				timers.Remove (next);
			return next;
		}

		/// <summary>Runs the work, counted as running while it does.</summary>
		void Run (Action work)
		{
			Interlocked.Increment (ref running);
			try {
				work ();
			} finally {
				Interlocked.Decrement (ref running);
			}
		}

		/// <summary>Lets the seconds pass on the loop's clock: every timer due in that time fires in its order
		/// (repeating ones as often as they fall due), with the work they queue run between them.</summary>
		public void Advance (double seconds)
		{
			var end = Now + seconds;
			while (true) {
				RunUntilIdle ();
				NSTimer next;
				lock (gate)
					next = TakeTimerDueBy (end);
				if (next == null)
					break;
				Run (next.Fire);
			}
			lock (gate)
				if (end > Now)
					Now = end;
		}

		/// <summary>Runs queued work until the queue is empty (timers are left waiting).</summary>
		public void RunUntilIdle ()
		{
			while (RunOnce ()) {
			}
		}

		/// <summary>Runs queued work and fires one-shot timers (and the repeating ones due before them) until
		/// nothing is queued and no one-shot timer is pending. Work queued from other threads is waited for
		/// up to <paramref name="settle"/> after the loop falls idle.</summary>
		public void RunUntilDone (TimeSpan settle = default (TimeSpan))
		{
			NSThread.MarkMain ();
			Interlocked.Increment (ref pumping);
			try {
				while (true) {
					RunUntilIdle ();
					if (FireNextTimer ())
						continue;
					if (settle <= TimeSpan.Zero)
						return;
					lock (gate) {
						if (queue.Count == 0 && !timers.Any (t => !t.Repeats) && !Monitor.Wait (gate, settle))
							return;
					}
				}
			} finally {
				Interlocked.Decrement (ref pumping);
			}
		}
	}

	public enum NSRunLoopMode
	{
		Default,
		Common,
		EventTracking,
		ModalPanel,
		UITracking,
		Other = 1000,
	}
}
