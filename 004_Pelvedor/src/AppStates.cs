using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The states the app moves through, each with the notification that tells of it; an observer
	/// names the state as a type (AddObserver&lt;AppStates.WillEnterForeground&gt;).
	/// </summary>
	static class AppStates
	{
		internal interface IAppState
		{
		}

		/// <summary>
		/// The app comes back to the foreground.
		/// </summary>
		internal sealed class WillEnterForeground : IAppState
		{
			internal static NSString Notification { get { return UIApplication.WillEnterForegroundNotification; } }
		}
	}
}
