namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The documents of a data list's item.
	/// </summary>
	internal class DLDocumentListController : WidgetBase
	{
	}
}
