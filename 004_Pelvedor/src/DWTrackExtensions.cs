using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Moving through a list of tracks.
	/// </summary>
	internal static class DWTrackExtensions
	{
		/// <summary>
		/// The track after the given one; the given one when it is the last or not in the list.
		/// </summary>
		internal static DWTrack Next (this IList<DWTrack> tracks, DWTrack current)
		{
			var index = tracks.IndexOf (current);
			return index >= 0 && index + 1 < tracks.Count ? tracks [index + 1] : current;
		}

		/// <summary>
		/// The track before the given one; the given one when it is the first or not in the list.
		/// </summary>
		internal static DWTrack Previous (this IList<DWTrack> tracks, DWTrack current)
		{
			var index = tracks.IndexOf (current);
			return index > 0 ? tracks [index - 1] : current;
		}
	}
}
