using Pelvedor.Services.IOS;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The look of a picker wheel: the colour of the bar above the wheel and its Done button.
	/// </summary>
	internal class PickerStyle
	{
		public PickerStyle(UIColor tabColor, UIColor doneColor)
		{
			TabColor = (tabColor ?? UIColor.FromRGB(0xF0, 0xF0, 0xF0)).GetDWColor();
			DoneButton = new PickerButtonStyle
			{
				Label = LocalizedStrings.BT("Done"),
				Font = new StyleFont(null, UIFont.SystemFontSize),
				TextColor = doneColor == null ? new StyleValue<DWColor>() : doneColor.GetDWColor(),
			};
		}

		public DWColor TabColor { get; }
		public PickerButtonStyle DoneButton { get; }
	}
}
