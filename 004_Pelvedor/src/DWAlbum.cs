/*
 * Models an album as an ordered, editable list of tracks plus descriptive strings such as title,
 * artists, record label and link addresses. Every list operation delegates to one inner List. Only
 * Add and AddRange also stamp each track with its position and a back reference to this album;
 * Insert, the indexer setter and the removals pass tracks through without touching those stamps.
 * Extra internal members supply the header info format, a subtitle and the index of the track
 * being played.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Foundation;

namespace Pelvedor
{
	[System.Diagnostics.DebuggerDisplay("{Title}: tracks:{Count}")]
	partial class DWAlbum : IList<DWTrack>
	{
		#region Fields

		/// <summary>
		/// Backing store for all IList and ICollection members; its order is the order the indexer
		/// and enumerator expose.
		/// </summary>
		private List<DWTrack> tracks = new List<DWTrack>();
		private string title;
		private string artists;
		private string streamUrl;
		private string itunesUrl;
		private string purchaseUrl;
		private string artworkUrl;
		private string externalId;
		private string recordLabel;

		#endregion
		#region Setters

		public string Title 
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}
		
		public string Artists
		{
			get
			{
				return artists;
			}
			set
			{
				artists = value;
			}
		}
		
		public string StreamUrl
		{
			get
			{
				return streamUrl;
			}
			set
			{
				streamUrl = value;
			}
		}
		
		public string iTunesUrl
		{
			set
			{
				itunesUrl = value;
			}
		}

		public string PurchaseUrl
		{
			set
			{
				purchaseUrl = value;
			}
		}
		
		public string ArtworkUrl
		{
			get
			{
				return artworkUrl;
			}
			set
			{
				artworkUrl = value;
			}
		}

		public string ExternalId
		{
			set
			{
				externalId = value;
			}
		}

		public DateTime? ReleaseData
		{
			set
			{
			}
		}
		
		public string RecordLabel
		{
			get
			{
				return recordLabel;
			}
			set
			{
				recordLabel = value;
			}
		}

		#endregion
		#region Constructors
		
		public DWAlbum()
		{
		}
		
		public DWAlbum(CMSListContent content)
		{
		}

		#endregion
		#region IList methods
		
		/// <summary>
		/// Accepts an index from 0 to Count. The track's index and album are not set here, and
		/// tracks after it keep the index values they already had.
		/// </summary>
		public void Insert(int index, DWTrack item)
		{
			tracks.Insert(index, item);
		}
		
		public void RemoveAt(int index)
		{
			tracks.RemoveAt(index);
		}
		
		public DWTrack this[int index] 
		{
			get
			{
				return tracks[index];
			}
			// Replaces the track at that place without setting the new track's index or album.
			set
			{
				tracks[index] = value;
			}
		}

		#endregion
		#region ICollection methods

		/// <summary>
		/// Each track gets the Count before it is added, so for an album holding 2 tracks, adding
		/// three gives them indexes 2, 3 and 4. The parameter shadows the field, hence this.tracks
		/// for the inner list.
		/// </summary>
		public void AddRange(IEnumerable<DWTrack> tracks)
		{
			foreach (DWTrack track in tracks)
			{
				track.index = Count;
				track.album = this;
				this.tracks.Add(track);
			}
		}
		
		/// <summary>
		/// Same stamping as AddRange for one track: on an empty album the first track gets index 0
		/// and this album as its owner.
		/// </summary>
		public void Add(DWTrack item)
		{
			item.index = Count;
			item.album = this;
			tracks.Add(item);
		}
		
		/// <summary>
		/// Empties the list only; removed tracks keep their index and album values.
		/// </summary>
		public void Clear()
		{
			tracks.Clear();
		}

		public void CopyTo(DWTrack[] array, int arrayIndex)
		{
			tracks.CopyTo(array, arrayIndex);
		}

		public int Count 
		{
			get { return tracks.Count; }
		}

		public bool IsReadOnly 
		{
			// Passes on the inner list's answer, so the album is as writable as a plain List.
			get { return ((IList<DWTrack>)tracks).IsReadOnly; }
		}

		public int IndexOf(DWTrack item)
		{
			return tracks.IndexOf(item);
		}

		public bool Contains(DWTrack item)
		{
			return tracks.Contains(item);
		}

		/// <summary>
		/// Returns false when the track is absent; the stored indexes of later tracks are left
		/// unchanged.
		/// </summary>
		public bool Remove(DWTrack item)
		{
			return tracks.Remove(item);
		}

		public IEnumerator<DWTrack> GetEnumerator()
		{
			return tracks.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return tracks.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// The id of the album the shared music player keeps.
		/// </summary>
		internal const string ItemIdForMusicPlayer = "MusicPlayer";

		/// <summary>
		/// The line under the album's header: a format of the number of tracks ({0}) and their
		/// total play time ({1}).
		/// </summary>
		internal string AdditionalInfo
		{
			// Returns the same format each time; callers supply the track count and the play time.
			get { return "{0} nummers, {1}"; }
		}

		/// <summary>
		/// The line under the album's title; none when the title holds it (title - subtitle - count).
		/// </summary>
		internal string Subtitle { get; set; }

		/// <summary>
		/// The place of the album's track being played, counted from 0.
		/// </summary>
		internal int TrackIndex { get; set; }
	}
}
