namespace Pelvedor
{
	/// <summary>
	/// One row of a list: the content it shows.
	/// </summary>
	class ListCollectionItem
	{
		internal CMSListContent Binding { get; set; }
	}
}
