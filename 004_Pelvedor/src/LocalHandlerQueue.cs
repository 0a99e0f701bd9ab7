using System;
using System.Collections.Generic;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Holds event handlers of finished work until DispatchAll hands them to the main loop, so
	/// they do not run on the thread that finished the work.
	/// </summary>
	internal static class LocalHandlerQueue
	{
		static readonly List<Action> pending = new List<Action> ();

		internal static void DispatchInAction (Action action)
		{
			lock (pending)
				pending.Add (action);
		}

		/// <summary>
		/// Queues every held handler on the main loop, in the order they were held.
		/// </summary>
		internal static void DispatchAll ()
		{
			Action[] actions;
			lock (pending) {
				actions = pending.ToArray ();
				pending.Clear ();
			}
			foreach (var action in actions)
				NSRunLoop.Main.BeginInvokeOnMainThread (action);
		}
	}
}
