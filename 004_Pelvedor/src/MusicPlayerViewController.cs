using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The player screen of a stream (a radio station): what plays now and a button that pauses and
	/// plays it again on the shared audio player.
	/// </summary>
	internal class MusicPlayerViewController : UIViewController
	{
		UILabel lblNowPlaying;
		UIButton btnPlayPause;

		/// <summary>
		/// The station (its Name and StreamUrl) the screen plays.
		/// </summary>
		internal CMSListContent CmsItem { get; set; }

		/// <summary>
		/// The screen as the storyboard of that name makes it.
		/// </summary>
		internal static MusicPlayerViewController Create (string storyboard)
		{
			return new MusicPlayerViewController ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			View.BackgroundColor = UIColor.White;
			lblNowPlaying = new UILabel (new CGRect (10, 80, View.Frame.Width - 20, 30));
			btnPlayPause = new UIButton (new CGRect (10, 120, 100, 40));
			btnPlayPause.TouchUpInside += (sender, e) => {
				DWAudioPlayer.SharedPlayer.PlayOrPause ();
				ShowState ();
			};
			View.AddSubviews (lblNowPlaying, btnPlayPause);
			ShowState ();
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			if (CmsItem != null) {
				Title = CmsItem.Name;
				var player = DWAudioPlayer.SharedPlayer;
				var url = Pelvedor.Controls.RadioStation.StreamUrl (CmsItem);
				if ((player.ActiveTrack as DWAlbum)?.StreamUrl != url)
					DWAudioPlayerService.Instance.Start (Pelvedor.Controls.RadioStation.Album (CmsItem), false);
			}
			if (lblNowPlaying != null)
				ShowState ();
		}

		void ShowState ()
		{
			var player = DWAudioPlayer.SharedPlayer;
			lblNowPlaying.Text = player.ActiveTrack != null ? "Now playing: " + player.ActiveTrack.Name : string.Empty;
			btnPlayPause.SetTitle (player.Player != null && player.IsPlaying ? "Pause" : "Play", UIControlState.Normal);
		}
	}
}
