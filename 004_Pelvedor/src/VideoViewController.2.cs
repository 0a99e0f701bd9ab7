using System;
using System.Collections.Generic;
using UIKit;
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
		/// The shelf of the user's videos.
		/// </summary>
		static IList<IVideo> FillBoekenplank(IList<IVideo> videos, string vidUser)
		{
			return videos;
		}
	}
}
