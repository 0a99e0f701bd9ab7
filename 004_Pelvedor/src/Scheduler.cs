using System;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Runs work after the current screen update, on the main loop.
	/// </summary>
	internal static class Scheduler
	{
		/// <summary>
		/// Queues the action to run once the work now on the main loop is done.
		/// </summary>
		internal static void QueueOffSprite(Action action)
		{
			NSRunLoop.Main.BeginInvokeOnMainThread(action);
		}
	}
}
