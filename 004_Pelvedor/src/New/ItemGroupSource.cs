namespace Pelvedor.New
{
	/// <summary>
	/// What the items of a list are grouped by into sections.
	/// </summary>
	enum ItemGroupSource
	{
		/// <summary>All items in one group.</summary>
		None,
		/// <summary>By the item's custom property "Group".</summary>
		CustomProps
	}
}
