using System;
using UIKit;

namespace Pelvedor
{
	internal static class MainThread
	{
		/// <summary>
		/// Runs the action on the main loop once the work queued before it is done.
		/// </summary>
		internal static void CallWhenIdle(Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(action);
		}
	}
}
