using System;
using UIKit;

namespace Pelvedor.Controls
{
	/// <summary>
	/// The rows of a picker wheel field's wheel: one column of its items. A row turned to is
	/// reported to the field's handler with its index and title.
	/// </summary>
	internal class DWPickerWheelViewDataSource : UIPickerViewDataSource
	{
		readonly DWPickerWheelView owner;
		readonly Action<int, string> onSelect;

		public DWPickerWheelViewDataSource(DWPickerWheelView owner, Action<int, string> onSelect)
		{
			this.owner = owner;
			this.onSelect = onSelect;
		}

		public override nint GetComponentCount(UIPickerView pickerView)
		{
			return 1;
		}

		public override nint GetRowsInComponent(UIPickerView pickerView, nint component)
		{
			return owner.ItemCount;
		}

		internal void Selected(int row)
		{
			if (row >= 0 && row < owner.ItemCount)
				onSelect(row, owner.TitleOf(row));
		}
	}
}
