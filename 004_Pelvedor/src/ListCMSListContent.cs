namespace Pelvedor
{
	/// <summary>
	/// The content of a list item: the layout XML of its rows.
	/// </summary>
	internal class ListCMSListContent : ApplicationItemContent
	{
		internal string ItemListTemplate { get; set; }
	}
}
