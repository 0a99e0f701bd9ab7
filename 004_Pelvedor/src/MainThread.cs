using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Work for the main thread.
	/// </summary>
	internal static class MainThread
	{
		/// <summary>
		/// Runs the action on the main thread once what is queued there has run.
		/// </summary>
		internal static void CallWhenIdle(Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(action);
		}
	}
}
