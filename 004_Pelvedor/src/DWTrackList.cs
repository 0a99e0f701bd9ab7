using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

namespace Pelvedor
{
	/// <summary>
	/// The backend's music tracks (its Tracks table), a page at a time; each track is in its album.
	/// </summary>
	internal class DWTrackList
	{
		internal DWListBlock<DWTrack> CurrentBlock { get; private set; } = new DWListBlock<DWTrack> ();

		/// <summary>
		/// Loads the page of tracks; a backend that cannot be reached gives an empty page.
		/// </summary>
		internal void Load (ListTargets target, ListPageParameters page)
		{
			var block = new DWListBlock<DWTrack> ();
			foreach (var album in Fetch (page))
				block.Items.AddRange (album.Where (t => target.Parent == null || t.Album == target.Parent));
			CurrentBlock = block;
		}

		/// <summary>
		/// The page of the backend's Tracks table as albums (by the rows' Album), in the rows' order.
		/// </summary>
		internal static List<DWAlbum> Fetch (ListPageParameters page)
		{
			var albums = new List<DWAlbum> ();
			DataSet data = new DataSet ();
			try {
				using (var client = new WebClient ()) {
					var xml = client.DownloadString (string.Format ("{0}Tracks?page={1}&pageSize={2}", LaunchHelper.PortalUrl, page.Number, page.Size));
					data.ReadXml (new StringReader (xml));
				}
			} catch (WebException) {
				return albums;
			}
			if (!data.Tables.Contains ("Tracks"))
				return albums;
			foreach (DataRow row in data.Tables ["Tracks"].Rows) {
				var title = Value (row, "Album");
				var album = albums.FirstOrDefault (a => a.Title == title);
				if (album == null) {
					album = new DWAlbum { Title = title, Artists = Value (row, "Description") };
					albums.Add (album);
				}
				var track = new DWTrack { Id = Value (row, "Id"), Name = Value (row, "Name"), OverrideURL = Value (row, "StreamUrl") };
				double duration;
				if (double.TryParse (Value (row, "Duration"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out duration))
					track.Duration = duration;
				int likes;
				int.TryParse (Value (row, "LikeCounter"), out likes);
				track.CustomDataCollection.SetValueForKey (new Foundation.NSNumber (likes), new Foundation.NSString ("LikeCounter"));
				if (album.StreamUrl == null)
					album.StreamUrl = track.OverrideURL;
				album.Add (track);
			}
			return albums;
		}

		static string Value (DataRow row, string column)
		{
			return row.Table.Columns.Contains (column) && row [column] != DBNull.Value ? Convert.ToString (row [column], System.Globalization.CultureInfo.InvariantCulture) : null;
		}
	}
}
