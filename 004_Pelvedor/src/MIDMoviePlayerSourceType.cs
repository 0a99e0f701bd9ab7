namespace Pelvedor
{
	/// <summary>
	/// Whether a movie player plays a file or a stream.
	/// </summary>
	internal enum MIDMoviePlayerSourceType
	{
		Unknown,
		File,
		Streaming,
	}
}
