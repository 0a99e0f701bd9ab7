namespace Pelvedor
{
	/// <summary>
	/// A widget's screen that is pushed over both columns of the iPad split view, which leaves
	/// such a screen's bar as it is.
	/// </summary>
	internal abstract class DWWidgetViewController : WidgetBase
	{
	}
}
