using System;

namespace Pelvedor
{
	/// <summary>
	/// Wraps data read relative to the current item; one instance a run, made on first use.
	/// </summary>
	internal class RelativeDataWrapper
	{
		static readonly object syncRoot = new object ();
		static RelativeDataWrapper instance;

		internal static RelativeDataWrapper Instance {
			get {
				lock (syncRoot) {
					if (instance == null)
						instance = new RelativeDataWrapper ();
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
