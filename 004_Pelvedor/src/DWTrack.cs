using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// One track of an album; the album sets its place in it when the track is added.
	/// </summary>
	internal class DWTrack
	{
		internal int index;
		internal DWAlbum album;

		internal int Index
		{
			get { return index; }
		}

		internal DWAlbum Album
		{
			get { return album; }
		}

		/// <summary>
		/// The track's title.
		/// </summary>
		internal string Name { get; set; }

		/// <summary>
		/// The track's id at the backend.
		/// </summary>
		internal string Id { get; set; }

		/// <summary>
		/// The id of this copy of the track on the device.
		/// </summary>
		internal string InstanceIdentifier { get; } = Guid.NewGuid().ToString();

		/// <summary>
		/// The disks (releases) the track is on; the first one's artwork is preferred.
		/// </summary>
		internal List<DWDisk> Disks { get; } = new List<DWDisk>();

		/// <summary>
		/// The track's own artwork; null when it has none.
		/// </summary>
		internal DWImageReference Image { get; set; }

		/// <summary>
		/// The item the track belongs to (its album when it has one).
		/// </summary>
		internal object SuperItem
		{
			get { return album; }
		}

		/// <summary>
		/// The track's own values (LikeCounter, Liked, ILike, ILikeCounter ...).
		/// </summary>
		internal NSMutableDictionary CustomDataCollection { get; } = new NSMutableDictionary();

		/// <summary>
		/// The track's length in seconds; 1 or less while it is not known.
		/// </summary>
		internal double Duration { get; set; }

		/// <summary>
		/// The address the track is played from instead of the one made from its UUID.
		/// </summary>
		internal string OverrideURL { get; set; }

		/// <summary>
		/// The id of the track's file in the device's library; null for a track that streams.
		/// </summary>
		internal string UUID { get; set; }

		/// <summary>
		/// Whether the track plays from an address on the network.
		/// </summary>
		internal virtual bool HasRemoteStream
		{
			get { return !string.IsNullOrEmpty(OverrideURL) && OverrideURL.Contains("://"); }
		}

		/// <summary>
		/// The address the track plays from.
		/// </summary>
		internal virtual NSUrl GetTrackURL()
		{
			return string.IsNullOrEmpty(OverrideURL) ? null : new NSUrl(OverrideURL);
		}

		/// <summary>
		/// The album's track after this one; this one when it is the last or has no album.
		/// </summary>
		internal DWTrack Next()
		{
			return album == null ? this : album.Tracks.Next(this);
		}

		internal DWTrack Previous()
		{
			return album == null ? this : album.Tracks.Previous(this);
		}

		readonly List<object> contents = new List<object>();

		/// <summary>
		/// Logs an activity of the user on the track to the app's analytics.
		/// </summary>
		internal void LogActivity(string activity)
		{
			Analytics.TraceEvent(activity, "DWTrack", Id);
		}

		/// <summary>
		/// The first content of the type added to the track; null when there is none.
		/// </summary>
		internal T SuperContentOfThisType<T>() where T : class
		{
			return contents.OfType<T>().FirstOrDefault();
		}

		internal void AddContent(Like content)
		{
			content.Owner = contents;
			contents.Add(content);
		}

		/// <summary>
		/// The track's description (the feed's text of it).
		/// </summary>
		internal string description { get; set; }

		/// <summary>
		/// The title of the part of the list the track is in; null when the list has no parts.
		/// </summary>
		internal string SectionHeader { get; set; }
	}
}
