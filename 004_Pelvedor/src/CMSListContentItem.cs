namespace Pelvedor
{
	/// <summary>
	/// An element of a row (its image, its file, a link): its kind, the tag of its commands, its
	/// address, where it opens and the style of the frame it is shown in.
	/// </summary>
	internal class CMSListContentItem
	{
		/// <summary>
		/// "image", "file", "url" ...
		/// </summary>
		internal string Type { get; set; }
		internal string Tag { get; set; }
		internal string Location { get; set; }
		internal string WebLocation { get; set; }
		internal string Background { get; set; }
	}
}
