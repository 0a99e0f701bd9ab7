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
}
}
