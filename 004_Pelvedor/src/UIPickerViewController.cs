using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Holds a picker wheel; the picker it is given is stretched to the full screen width.
	/// </summary>
	internal class UIPickerViewController : UIViewController
	{
		UIPickerView picker;

		public UIPickerView Picker
		{
			get
			{
				return picker;
			}
			set
			{
				picker = value;
				if (picker != null)
					picker.Frame = new CGRect(0, picker.Frame.Y, UIScreen.MainScreen.Bounds.Width, picker.Frame.Height);
			}
		}
	}
}
