using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Writes measured values back into the view holder cell that shows a view.
	/// </summary>
	class DWViewHolderSetter
	{
		readonly UITableViewCell cell;

		/// <summary>
		/// A null cell (a view not shown in a list) makes every write do nothing.
		/// </summary>
		public DWViewHolderSetter(UITableViewCell cell)
		{
			this.cell = cell;
		}

		/// <summary>
		/// The cell takes the height; a cell already that high is left alone.
		/// </summary>
		public nfloat Height
		{
			set
			{
				if (cell == null || cell.Frame.Height == value)
					return;
				var frame = cell.Frame;
				cell.Frame = new CGRect(frame.X, frame.Y, frame.Width, value);
			}
		}
	}
}
