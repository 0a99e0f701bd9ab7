namespace Pelvedor
{
	/// <summary>
	/// The controls a movie player shows over its view.
	/// </summary>
	internal enum MIDMoviePlaybackControlStyle
	{
		None,
		Embedded,
		Fullscreen,
	}
}
