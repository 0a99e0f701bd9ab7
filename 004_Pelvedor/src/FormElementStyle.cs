using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The colours of a form's elements in a style.
	/// </summary>
	internal class FormElementStyle
	{
		public FormElementStyle(UIColor severeText)
		{
			SliderSevereTextColor = (severeText ?? UIColor.DarkGray).GetDWColor();
		}

		/// <summary>
		/// The colour of a slider's minimum and maximum.
		/// </summary>
		public DWColor SliderSevereTextColor { get; }
	}
}
