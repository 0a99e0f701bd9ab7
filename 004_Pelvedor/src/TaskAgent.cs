using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Runs work on the main thread for code that may be called back on another one.
	/// </summary>
	internal class TaskAgent : UIApplicationDelegate
	{
		internal static TaskAgent Instance { get; } = new TaskAgent ();

		/// <summary>
		/// The window the agent shows sheets in.
		/// </summary>
		internal UIWindow window {
			get { return UIApplication.SharedApplication.KeyWindow; }
		}

		internal void DispatchOnUIThread (Action action)
		{
			RunAsyncOnMainThread (action);
		}

		internal void RunAsyncOnMainThread (Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => action ());
		}

		/// <summary>
		/// Runs the action on the main thread after what is queued there now.
		/// </summary>
		internal void RunDelayedOnMainThread (Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => UIApplication.SharedApplication.BeginInvokeOnMainThread (() => action ()));
		}
	}
}
