using System;

namespace Valvonix.Lib.Ui.Widget
{
	/// <summary>
	/// The content of a screen's scroll view moved.
	/// </summary>
	internal class ScrollViewDidScrollArgs : EventArgs
	{
	}
}
