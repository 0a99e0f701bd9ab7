namespace Pelvedor
{
	/// <summary>
	/// One update of a stream's metadata: what plays now (title, subtitle) and its artwork's address.
	/// </summary>
	internal class StreamMetadataItem
	{
		internal string Title { get; set; }

		internal string Subtitle { get; set; }

		internal string ArtworkUrl { get; set; }
	}
}
