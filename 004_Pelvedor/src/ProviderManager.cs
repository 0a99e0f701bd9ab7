using System;

namespace Pelvedor
{
	/// <summary>
	/// Manages the data providers of the running app; one instance a run, made on first use.
	/// </summary>
	internal class ProviderManager
	{
		static readonly object syncRoot = new object ();
		static ProviderManager instance;

		internal static ProviderManager Instance {
			get {
				lock (syncRoot) {
					if (instance == null)
						instance = new ProviderManager ();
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
