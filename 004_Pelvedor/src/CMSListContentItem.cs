namespace Pelvedor
{
	/// <summary>
	/// An element of a row: its kind (e.g. "url"), the tag of its commands, its address and where
	/// it opens.
	/// </summary>
	class CMSListContentItem
	{
		internal string Type { get; set; }
		internal string Tag { get; set; }
		internal string Location { get; set; }
		internal string WebLocation { get; set; }
	}
}
