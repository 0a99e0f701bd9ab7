namespace Pelvedor
{
	/// <summary>
	/// Where a video is hosted.
	/// </summary>
	enum VideoType
	{
		Apple,
		Youtube,
		Vimeo,
		CDN
	}
}
