using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using CoreGraphics;
using UIKit;

namespace Pelvedor.Controls
{
	/// <summary>
	/// The radio screen's view: the station that plays (its icon, name and line) over the list of the
	/// backend's stations (table Stations: Name, Description, ImageId, StreamUrl). A tap on a station
	/// makes it the active one and plays it (OnRadioPlay).
	/// </summary>
	internal class RadioStation : UIView
	{
		internal const string StationsTable = "Stations";

		readonly List<CMSListContent> stations = new List<CMSListContent> ();

		/// <summary>
		/// The station shown and played; the first of the list until another is tapped.
		/// </summary>
		internal CMSListContent model;

		internal event EventHandler OnRadioPlay;

		internal DWImageView ImgIcon { get; private set; }

		internal UILabel LblTitle { get; private set; }

		internal UILabel LblSubtitle { get; private set; }

		public RadioStation (CGRect frame) : base (frame)
		{
			ImgIcon = new DWImageView (new CGRect (10, 10, 50, 50));
			LblTitle = new UILabel (new CGRect (70, 10, frame.Width - 80, 25));
			LblSubtitle = new UILabel (new CGRect (70, 35, frame.Width - 80, 25));
			AddSubviews (ImgIcon, LblTitle, LblSubtitle);

			stations.AddRange (Fetch ());
			nfloat y = 80;
			foreach (var station in stations) {
				var row = station;
				AddSubview (new DWImageView (new CGRect (10, y, 40, 40), row ["ImageId"] as string));
				var button = new UIButton (new CGRect (60, y, frame.Width - 70, 40));
				button.SetTitle (row.Name, UIControlState.Normal);
				button.TouchUpInside += (sender, e) => {
					Show (row);
					OnRadioPlay?.Invoke (this, EventArgs.Empty);
				};
				AddSubview (button);
				y += 50;
			}
			if (stations.Count > 0)
				Show (stations [0]);
		}

		void Show (CMSListContent station)
		{
			model = station;
			LblTitle.Text = station.Name;
			LblSubtitle.Text = station.Description;
			ImgIcon.ImageUrl = station ["ImageId"] as string;
		}

		/// <summary>
		/// Plays the active station's stream on the shared audio player, unless it plays already.
		/// </summary>
		internal void StartStreamingSounds ()
		{
			if (model == null)
				return;
			var player = DWAudioPlayer.SharedPlayer;
			var url = StreamUrl (model);
			if ((player.ActiveTrack as DWAlbum)?.StreamUrl == url && player.IsPlaying)
				return;
			DWAudioPlayerService.Instance.Start (Album (model), false);
		}

		/// <summary>
		/// The station as the player plays it: an album of its stream.
		/// </summary>
		internal static DWRadioAlbum Album (CMSListContent station)
		{
			return new DWRadioAlbum { Id = Convert.ToString (station ["Id"]), Name = station.Name, Title = station.Name, StreamUrl = StreamUrl (station) };
		}

		/// <summary>
		/// The station's stream address; a relative one is the portal's.
		/// </summary>
		internal static string StreamUrl (CMSListContent station)
		{
			var url = station ["StreamUrl"] as string ?? string.Empty;
			return url.Contains ("://") ? url : LaunchHelper.PortalUrl + url;
		}

		static List<CMSListContent> Fetch ()
		{
			var rows = new List<CMSListContent> ();
			var data = new DataSet ();
			try {
				using (var client = new WebClient ())
					data.ReadXml (new StringReader (client.DownloadString (LaunchHelper.PortalUrl + StationsTable)));
			} catch (WebException ex) {
				Debug.Error ("{0}: {1}", "RadioStation.Fetch", ex.Message);
				return rows;
			}
			if (!data.Tables.Contains (StationsTable))
				return rows;
			foreach (DataRow row in data.Tables [StationsTable].Rows) {
				var content = new CMSListContent ();
				foreach (DataColumn column in data.Tables [StationsTable].Columns)
					content [column.ColumnName] = row [column] is DBNull ? null : row [column];
				content.Name = content ["Name"] as string;
				content.Description = content ["Description"] as string;
				rows.Add (content);
			}
			return rows;
		}
	}
}
