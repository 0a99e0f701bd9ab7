namespace Pelvedor
{
	/// <summary>
	/// A value the widget on screen is set up with.
	/// </summary>
	class WidgetValue
	{
		internal WidgetValue(string value)
		{
			Value = value;
		}

		internal string Value { get; private set; }
	}
}
