namespace Pelvedor
{
	/// <summary>
	/// The tint colour (hex) of the widget on screen: its item's TintColor.
	/// </summary>
	class WidgetTintColorValue : WidgetValue
	{
		internal WidgetTintColorValue(string value) : base(value)
		{
		}
	}
}
