using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Base of the controller that shows the running app; the last one made is Current until
	/// ClearInstance.
	/// </summary>
	internal abstract class AppViewControllerBase : UIViewController
	{
		static readonly object syncRoot = new object ();
		static AppViewControllerBase current;

		internal static AppViewControllerBase Current {
			get {
				lock (syncRoot) {
					return current;
				}
			}
		}

		protected AppViewControllerBase ()
		{
			lock (syncRoot) {
				current = this;
			}
		}

		/// <summary>
		/// Forgets the current controller, so the restarted app makes a new one.
		/// </summary>
		internal static void ClearInstance ()
		{
			lock (syncRoot) {
				current = null;
			}
		}
	}
}
