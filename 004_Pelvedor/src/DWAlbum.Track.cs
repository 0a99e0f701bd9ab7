using System.Collections.Generic;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// An album plays as one track when it has a stream of its own (a radio station, a mix).
	/// </summary>
	partial class DWAlbum : DWTrack
	{
		/// <summary>
		/// The album's tracks; set, each gets its place in the album.
		/// </summary>
		internal List<DWTrack> Tracks
		{
			get { return tracks; }
			set
			{
				tracks = new List<DWTrack> ();
				AddRange (value);
			}
		}

		internal override bool HasRemoteStream
		{
			get { return !string.IsNullOrEmpty (streamUrl); }
		}

		internal override NSUrl GetTrackURL ()
		{
			return string.IsNullOrEmpty (streamUrl) ? null : new NSUrl (streamUrl);
		}
	}
}
