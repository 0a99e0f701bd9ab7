/*
 * Arranges the layout's children row by row into a fixed number of equal-width columns, filling
 * each row from left to right in the order of controls. LayoutControls counts the rows, splits the
 * frame width between the columns, finds each row's tallest child, and then sets every child's x,
 * width and height from those results. The column count set through Columns must be in place
 * before a layout pass runs.
 */
using System;
using CoreGraphics;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using CoreAnimation;

namespace Pelvedor
{
	internal class DWGridLayout : DWFrameLayout
	{
		#region Fields 

		/// <summary>
		/// Holds the tallest child height of each row and is rebuilt on every layout pass.
		/// </summary>
		List<nfloat> rowHeights = new List<nfloat>();

		/// <summary>
		/// A child width of -1 fills its column.
		/// </summary>
		const int Fill = -1;

		/// <summary>
		/// Space between two columns.
		/// </summary>
		internal nfloat HorizontalSeperator;

		#endregion

		#region Internal Properties 

		int _columns = 0;

		internal int Columns { set { _columns = value; } }

		#endregion

		#region Constructors

		public DWGridLayout (IntPtr ptr) : base(ptr)
		{
		}

		public DWGridLayout (int columns) : base()
		{
			Columns = columns;
		}

		public DWGridLayout (CGRect frame, int columns) : base(frame)
		{
			Columns = columns;
		}

		public DWGridLayout (IControlDataBinding dataBinding) : base(dataBinding)
		{
		}

		#endregion

		#region Overrides

		public override void LayoutControls ()
		{
			var layoutChildren = new List<DWLayoutParam>(controls);
			// Rounds up so that a partial last row counts: 7 children in 3 columns give 2 rows
			// plus 1, so 3 rows.
			var rows = layoutChildren.Count / _columns;
			if (layoutChildren.Count % _columns > 0)
				rows++;
			rowHeights.Clear();
			for (int i = 0; i < rows; i++)
			{
				rowHeights.Add(0);
			}

			var columnWidths = new List<nfloat>();
			var columnsLeft 	= _columns;
			var widthReserved 	= LayoutMargins.Left + LayoutMargins.Right + (_columns - 1) * HorizontalSeperator;

			while(columnsLeft > 0)
			{
				// Each column takes an even share of the width still free. For example, with a
				// width of 320, margins of 10 and 10, 2 columns and a separator of 20, the
				// reserved width is 40, so the first column is (320-40)/2 = 140; the reserved
				// width then becomes 180, and the second column is also 140.
				var columnWidth = (Frame.Size.Width - widthReserved) / columnsLeft;
				columnWidths.Add(columnWidth);
				widthReserved 	+= columnWidth;
				columnsLeft 	-= 1;
			}

			for (int row = 0; row < rows; row++) 
			{
				for (int col = 0; col < _columns; col++) {
					
					var columnWidth =  columnWidths[col];
					var index = row * _columns + col;
					if(index < layoutChildren.Count)
					{
						var view = layoutChildren[index];
						var viewSize = view.Frame.Size;
						if(viewSize.Width == Fill) {
							viewSize.Width = columnWidth;
						}
						if(rowHeights[row] < viewSize.Height) {
							rowHeights[row] = viewSize.Height;
						}
					}
				}
			}

			for (int row = 0; row < rows; row++) 
			{
				var x2 = LayoutMargins.Left;
				for (int col = 0; col < _columns; col++) {
					var columnWidth =  columnWidths[col];
						
					var index = row * _columns + col;
					if(index < layoutChildren.Count)
					{
						var view = layoutChildren[index];
						var viewSize = view.Frame.Size;
						if (viewSize.Width == Fill)
							viewSize.Width = columnWidth;

						// Every child is stretched to its row's height, while its Y is kept from
						// its own frame.
						viewSize.Height = rowHeights[row];
						view.Frame = new CGRect(new CGPoint(x2, view.Frame.Y), viewSize);
					}
					// x advances for empty cells in the last row too.
					x2 += columnWidth + HorizontalSeperator;
				}
			}
		}
		#endregion
	}
}
