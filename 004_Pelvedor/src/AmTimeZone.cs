using System;

namespace Pelvedor
{
	/// <summary>
	/// The time zone the app shows times in: the device's, read on first use and kept until
	/// ClearInstance, so a restarted app picks up a changed zone.
	/// </summary>
	internal class AmTimeZone
	{
		static readonly object syncRoot = new object ();
		static AmTimeZone current;

		internal static AmTimeZone Current {
			get {
				lock (syncRoot) {
					if (current == null) {
						TimeZoneInfo.ClearCachedData ();
						current = new AmTimeZone (TimeZoneInfo.Local);
					}
					return current;
				}
			}
		}

		/// <summary>
		/// Drops the time zone, so the next use reads the device's again.
		/// </summary>
		internal static void ClearInstance ()
		{
			lock (syncRoot) {
				current = null;
			}
		}

		AmTimeZone (TimeZoneInfo zone)
		{
			Zone = zone;
		}

		internal TimeZoneInfo Zone { get; }
	}
}
