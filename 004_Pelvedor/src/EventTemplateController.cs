using System;

namespace Pelvedor
{
	/// <summary>
	/// Runs the event templates of the running app; one instance a run, made on first use.
	/// </summary>
	internal class EventTemplateController
	{
		static readonly object syncRoot = new object ();
		static EventTemplateController instance;

		internal static EventTemplateController Instance {
			get {
				lock (syncRoot) {
					if (instance == null)
						instance = new EventTemplateController ();
					return instance;
				}
			}
		}

		/// <summary>
		/// Drops the instance, so the next use makes a fresh one.
		/// </summary>
		internal static void ClearInstance ()
		{
			lock (syncRoot) {
				instance = null;
			}
		}
	}
}
