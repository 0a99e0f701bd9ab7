namespace Pelvedor
{
	/// <summary>
	/// The video a user chose last in a video list.
	/// </summary>
	static class YoutubeVid
	{
		static IVideo lastClickedVideo;

		internal static void SetLastClickedVideo(IVideo video)
		{
			lastClickedVideo = video;
		}
	}
}
