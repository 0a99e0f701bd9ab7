namespace Pelvedor
{
	/// <summary>
	/// The look of a picker's button: its label, font and text colour where the style gives them.
	/// </summary>
	internal class PickerButtonStyle
	{
		public StyleValue<string> Label { get; set; }
		public StyleValue<StyleFont> Font { get; set; }
		public StyleValue<DWColor> TextColor { get; set; }
	}
}
