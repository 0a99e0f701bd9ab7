using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Reads the videos of a video list address.
	/// </summary>
	static class VimeoVideoHelper
	{
		/// <summary>
		/// The videos the address answers (JSON with a data list); a video the list cannot make
		/// is skipped, a failed call gives none.
		/// </summary>
		internal static List<IVideo> GetVideos(string url)
		{
			string answer;
			try
			{
				using (var client = new WebClient { Encoding = Encoding.UTF8 })
					answer = client.DownloadString(url);
			}
			catch (WebException ex)
			{
				Log.Error("VimeoVideoHelper: {0}", ex.Message);
				return new List<IVideo>();
			}
			return ToVideos(JsonConvert.DeserializeObject<ConfigurationResponse>(answer));
		}

		internal static List<IVideo> ToVideos(ConfigurationResponse response)
		{
			var videos = new List<IVideo>();
			if (response == null || response.Data == null)
				return videos;
			foreach (var item in response.Data)
			{
				try
				{
					videos.Add(new VMVideo(item) { ContentId = item.uri == null ? null : item.uri.Substring(item.uri.LastIndexOf('/') + 1) });
				}
				catch (Exception ex)
				{
					Log.Error("VimeoVideoHelper: {0}", ex.Message);
				}
			}
			return videos;
		}
	}
}
