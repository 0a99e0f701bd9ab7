using UIKit;

namespace Pelvedor
{
	internal static class AppExtensions
	{
		/// <summary>
		/// The app's delegate, as seen from one of its views; null before launch.
		/// </summary>
		internal static AppDelegate App(this UIView view)
		{
			return AppDelegate.Instance;
		}

		/// <summary>
		/// The runtime that hosts the app, as seen from one of its views; null before it starts.
		/// </summary>
		internal static RuntimeBase Runtime(this UIView view)
		{
			return RuntimeBase.Base;
		}
	}
}
