using System;

namespace Pelvedor
{
	/// <summary>
	/// The app's root screen with its side drawer, as the module screens' transitions open and
	/// close it.
	/// </summary>
	internal interface IRootController
	{
		void OpenDrawer(int duration, bool animated, Action completion, bool fromModule);
		void CloseDrawer(int duration, bool animated, Action completion);

		/// <summary>
		/// Opens the drawer over the duration in seconds, then runs the completion.
		/// </summary>
		void OpenDrawer(double duration, bool animated, Action completion);

		/// <summary>
		/// Shows the screen on the navigation of the current tab.
		/// </summary>
		void PushViewControllerOnCurrentTab(UIKit.UIViewController controller);
	}
}
