using System;

namespace Pelvedor
{
	/// <summary>
	/// The controller that shows the running app; one instance a run, made on first use.
	/// </summary>
	internal class AppViewController : AppViewControllerBase
	{
		static readonly object syncRoot = new object ();
		static AppViewController instance;

		internal static AppViewController Instance {
			get {
				lock (syncRoot) {
					if (instance == null)
						instance = new AppViewController ();
					return instance;
				}
			}
		}

		/// <summary>
		/// Drops the instance, so the next use makes a fresh one.
		/// </summary>
		internal static new void ClearInstance ()
		{
			lock (syncRoot) {
				instance = null;
			}
		}
	}
}
