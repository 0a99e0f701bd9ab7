namespace Pelvedor
{
	/// <summary>
	/// A part of a content row (its image, its file): its kind and where it is.
	/// </summary>
	internal class CMSListContentItem
	{
		/// <summary>
		/// "image", "file" ...
		/// </summary>
		internal string Type { get; set; }

		internal string WebLocation { get; set; }

		/// <summary>
		/// The style of the frame the part is shown in.
		/// </summary>
		internal string Background { get; set; }
	}
}
