using System;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// The item a user picked in a widget.
	/// </summary>
	internal class WidgetSelectedEventArgs : EventArgs
	{
		internal WidgetSelectedEventArgs(object selectedItem)
		{
			SelectedItem = selectedItem;
		}

		internal object SelectedItem { get; private set; }
	}
}
