using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's shared screen resources: its main thread and its navigation stack.
	/// </summary>
	class ApplicationResourceManager
	{
		internal static ApplicationResourceManager Current { get; } = new ApplicationResourceManager();

		/// <summary>
		/// Runs the work later on the main thread.
		/// </summary>
		internal static void QueueOnMainThread(Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(action);
		}

		/// <summary>
		/// Takes the navigation stack back to its first screen.
		/// </summary>
		internal void ResetStack()
		{
			var navigation = AppDelegate.NavigationController;
			if (navigation != null)
				navigation.PopToRootViewController(true);
		}
	}
}
