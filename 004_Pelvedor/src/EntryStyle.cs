namespace Pelvedor
{
	/// <summary>
	/// How a container shows its entries (its item's Enum): as a list, else as icons.
	/// </summary>
	internal enum EntryStyle
	{
		ShowAsList = 1,
		/// <summary>
		/// A Twitter list of several accounts' tweets kept to a filter word.
		/// </summary>
		AddLink = 2,
		/// <summary>
		/// A Twitter list of accounts' timelines.
		/// </summary>
		AddLinks = 3
	}
}
