using System;
using System.Collections.Generic;
using UIKit;
using Foundation;
using Newtonsoft.Json;

namespace Pelvedor
{
	partial class VideoViewController
	{
		UIRefreshControl pullActionView = new UIRefreshControl();

		IList<IVideo> GetYouTubeVideosForChannelNew(List<IVideo> held)
		{
			return GetYouTubeVideosForChannelNew(held, XAppSettings.Instance.GetSetting("channel"));
		}

		/// <summary>
		/// The channel's videos by the backend's video call; with no channel, the videos held.
		/// </summary>
		IList<IVideo> GetYouTubeVideosForChannelNew(List<IVideo> held, string channel)
		{
			if (string.IsNullOrEmpty(channel))
				return held;
			IList<IVideo> videos = null;
			Pelvedor.New.CallUp.Send("video" + Uri.EscapeDataString(channel), (res, e) => {
				if (res != null)
					videos = VimeoVideoHelper.ToVideos(JsonConvert.DeserializeObject<ConfigurationResponse>(res));
			}, "com.ml.pl." + GetType().FullName);
			return videos ?? held;
		}

		/// <summary>
		/// The fetched videos are bound to the table as the list binds its data: this list's own
		/// BindData makes a new data source, which would fetch again.
		/// </summary>
		internal override void ShowListData(IList<IVideo> data, Func<IVideo, string> title, Func<IVideo, string> detail)
		{
			DataSource = data;
			base.BindData();
		}

		/// <summary>
		/// A video's row: its thumbnail in the image view tagged 18, which DrawCell fills, and its
		/// title.
		/// </summary>
		internal override void BindCell(IVideo item, UITableViewCell cell)
		{
			base.BindCell(item, cell);
			if (cell.ContentView.ViewWithTag(18) == null)
				cell.ContentView.AddSubview(new UIImageView(new CoreGraphics.CGRect(10, 5, 80, 45)) { Tag = 18 });
			cell.TextLabel.Text = item.Name;
		}

		/// <summary>
		/// The app's storyboard is not here: its DetailSegue pushes the detail of the video the
		/// segue passes, as the first (and only) video of the detail's item.
		/// </summary>
		public override void PerformSegue(string identifier, NSObject sender)
		{
			var args = sender as PassthroughArgs;
			if (identifier != "DetailSegue" || args == null) {
				base.PerformSegue(identifier, sender);
				return;
			}
			var video = (IVideo)args.Item;
			var child = new ApplicationItem(ApplicationItem) { Caption = video.Name };
			child.Properties[PassthroughWidget.PassedArgument] = new List<IVideo> { video };
			child.Properties[PassthroughWidget.PageDataKey] = 0;
			UIManager.PushViewControllerDW(this, new VideoDetailViewController(), true, null, child);
		}

		/// <summary>
		/// The shelf of the user's videos.
		/// </summary>
		static IList<IVideo> FillBoekenplank(IList<IVideo> videos, string vidUser)
		{
			return videos;
		}
	}
}
