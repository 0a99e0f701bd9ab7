namespace Pelvedor
{
	/// <summary>
	/// Names of the cell layouts a list can use (BaseList.CellNibName).
	/// </summary>
	internal static class StaticNibNames
	{
		internal const string DETAIL_LIST_ITEM = "DetailListItem";
		internal const string DETAIL_LIST_ITEM_IPAD = "DetailListItem_iPad";
	}
}
