namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The images of a data list's item.
	/// </summary>
	internal class DLImageViewController : WidgetBase
	{
	}
}
