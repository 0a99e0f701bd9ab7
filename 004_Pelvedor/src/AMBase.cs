using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Short ways to the app's services: the service locator, the main thread and the localized texts.
	/// </summary>
	internal static class AMBase
	{
		internal static IoC.ServiceLocator Dependency
		{
			get { return IoC.ServiceLocator.Default; }
		}

		/// <summary>
		/// Runs the action on the main thread, after what is queued there; it gets no state.
		/// </summary>
		internal static void RunOnMainThread(Action<object> action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() => action(null));
		}

		/// <summary>
		/// The app's images (and other shipped resources) by key.
		/// </summary>
		internal static AMStaticResources StaticResources
		{
			get { return AMStaticResources.Instance; }
		}

		internal static string Localize(string id)
		{
			return Services.IOS.LocalizedStrings.Instance.GetString(id);
		}
	
		/// <summary>
		/// The user of the application in front.
		/// </summary>
		internal static DataModel.ApplicationUser ApplicationUser
		{
			get { return DataModel.ApplicationUser.CurrentApplicationUser; }
		}

		/// <summary>
		/// Runs the action on a worker thread; it gets no state.
		/// </summary>
		internal static void RunOnBackgroundThread(Action<object> action)
		{
			System.Threading.ThreadPool.QueueUserWorkItem(state => action(null));
		}

		/// <summary>
		/// Runs the action on the main (UI) thread, after what is queued there.
		/// </summary>
		internal static void RunOnUIThread(Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(action);
		}

		/// <summary>
		/// Runs the method on the main (UI) thread with the arguments.
		/// </summary>
		internal static void RunOnUIThread(Action<UIViewController> action, object[] arguments)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() => action((UIViewController)arguments[0]));
		}

		/// <summary>
		/// The app's watch on the server's reachability.
		/// </summary>
		internal static ServerAvailability NetworkManager
		{
			get { return ServerAvailability.Instance; }
		}
}
}
