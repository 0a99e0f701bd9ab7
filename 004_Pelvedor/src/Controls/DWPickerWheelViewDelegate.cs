using System;
using UIKit;

namespace Pelvedor.Controls
{
	/// <summary>
	/// Shows a picker wheel field's items as their text and passes a row turned to on to the
	/// wheel's data source, which tells the field.
	/// </summary>
	internal class DWPickerWheelViewDelegate : UIPickerViewDelegate
	{
		readonly DWPickerWheelView owner;

		public DWPickerWheelViewDelegate(DWPickerWheelView owner)
		{
			this.owner = owner;
		}

		public override string GetTitle(UIPickerView pickerView, nint row, nint component)
		{
			return owner.TitleOf((int)row);
		}

		public override void Selected(UIPickerView pickerView, nint row, nint component)
		{
			var dataSource = pickerView.DataSource as DWPickerWheelViewDataSource;
			if (dataSource != null)
				dataSource.Selected((int)row);
		}
	}
}
