namespace Pelvedor.Widgets.Video
{
	/// <summary>
	/// The page of a video list: the screens a video list's items open with the entry point
	/// "VideoList" (see VideoListController).
	/// </summary>
	[System.Widget("VideoList")]
	class VideoList : VideoListController
	{
	}
}
