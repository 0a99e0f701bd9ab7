/*
 * Shows a list as a grid. Each table row holds `columns` items from a TableViewSource, placed side
 * by side in column views that InternalThumbTableviewCell creates once and lays out evenly.
 * BindCell asks the source for a view per column and gives each a clear button tagged 1 that
 * shrinks the view on touch down. The tag-2 subview is the part that is sized and animated. A tap
 * finds the column's index, and OnSelectCell gets it together with the row's first flat index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UIKit;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
	class InternalThumbTableviewCell : UITableViewCell
	{
		public UIView BackgroundView;
		NSIndexPath indexOffset;
		public System.Collections.Generic.List<UIView> Columns;
		public float CellHeight;
		float horizontalPadding;

		public Action<NSIndexPath, int> OnSelectCell;

		public InternalThumbTableviewCell (UITableViewCellStyle style, string s, float horizontalPadding) : base(style,s)
		{
			// 320 wide and 0 high to start; LayoutSubviews gives it the cell's full frame.
			BackgroundView=new UIView(new CGRect(0,0, 320,0));
			BackgroundView.BackgroundColor=UIColor.LightGray;
			Columns=new List<UIView>();
			this.horizontalPadding = horizontalPadding;
		}

		/// <summary>
		/// Besides storing the offset, tags every subview of every column 2, so LayoutSubviews and
		/// the highlight code find them.
		/// </summary>
		public NSIndexPath IndexOffset
		{
			set
			{
			indexOffset = value;
			foreach(UIView v in Columns)
				foreach(UIView u in v.Subviews)
					u.Tag=2;
			}
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			var columns=Columns.Count;

			var padding=horizontalPadding;

			// For a 320 wide cell with 3 columns and padding 12: (320 - 48) / 3 = 90.67, at x =
			// 12, 114.67 and 217.33.
			var width=((Frame.Width-(columns+1)*padding) / (float)columns);
			
			BackgroundView.Frame=new CGRect(0,0, Frame.Width,Frame.Height);

			var column = 0;
			foreach(var uiview in Columns)
			{
				// Centered vertically on CellHeight, moved down by half the padding, and
				// CellHeight - padding high.
				uiview.Frame=new CGRect(padding+column*(width+padding), BackgroundView.Bounds.Height/2-CellHeight/2+padding/2, width, CellHeight-padding);

				foreach(var cell in uiview.Subviews)
					if(cell.Tag==2)
					{
					// Only the first tag-2 subview of a column is resized.
					cell.Frame = new CGRect(0,0, width,CellHeight - padding);
					break;
					}

				column++;
			}
		}

		/// <summary>
		/// The index stays -1 when the view is not one of the columns. OnSelectCell must be set
		/// before a tap reaches this.
		/// </summary>
		public void SubCellSelect(UIView cell)
		{
			var index = -1;
			var k = 0;
			foreach(var v in Columns)
				if(v == cell)
				{
					index = k;
					break;
				}
				else
					k++;

			OnSelectCell(indexOffset, index);
		}
	}

	class ThumbTableViewSource<T> : UITableViewSource
	{
		public TableViewSource<T> source;
		
		int columns;
		float horizontalPadding;
	
	
		private CalculateHeightForRow  calculateHeightForRow;
		public CalculateHeightForRow  GetHeightForRowHandler { set{calculateHeightForRow = value;} }

		private string reuseIdentifier;
		public string ReuseIdentifier { set{reuseIdentifier = value;} }

		List<InternalThumbTableviewCell> Cells;

		public ThumbTableViewSource(TableViewSource<T> source, int columns)
		{
			this.source = source;
			this.columns = columns;
			this.horizontalPadding = 12f;
		}

		public ThumbTableViewSource(TableViewSource<T> source, int columns, float padding)
		{
			this.source = source;
			this.columns = columns;
			this.horizontalPadding = padding;
			
		}

		public void BindCell(InternalThumbTableviewCell cell, NSIndexPath indexPath)
		{
			// Row 4 with 3 columns gives offset 12, so the row shows items 12, 13 and 14.
			var indexOffset = columns * indexPath.Row;

			cell.IndexOffset = NSIndexPath.FromRowSection(indexOffset, 0);
			var source = this.source;

			// The shared view list is emptied on every bind, so views from the previously bound
			// row that sit in this cell's columns are detached from their parents first.
			foreach(var uiView in source.view)
				if(uiView.Superview != null && cell.Columns.Contains(uiView.Superview))
					uiView.RemoveFromSuperview();

			source.view.Clear();
			
			for(int i = 0; i < columns; i++)
			{
				var item = source.GetCellForIndex(indexOffset+i);

                                // Column views are made the first time a cell binds and are reused
                                // on later binds.
                                if (cell.Columns.Count <= i)
                                {
                                        var view = new UIView();
                                        if(!String.IsNullOrEmpty(source.formatCellView))
                                                Theme.ApplyThemeToView(view, source.formatCellView);

                                        cell.Columns.Add(view);

                                        if(cell.ContentView.Subviews.Contains(cell.Columns[i]))
                                                Array.ForEach(cell.Columns[i].Subviews, v=>v.RemoveFromSuperview());

                                        cell.ContentView.AddSubview(cell.Columns[i]);

                                }
				var subView = item.Item1(cell.Columns[i]);
				
				// A null view means the items ran out in the last row, so the remaining columns
				// are left as they are.
				if(subView == null)
					break;/* when doing last row of table */
				
				if(!source.view.Contains(subView))
					source.view.Add(subView);

				// The tag-1 button is added once per subview, so a rebound view does not get a
				// second one.
				if(!subView.Subviews.Any(v=>v.Tag == 1))
				{
					// 44 * CellHeight high, so it covers more than the row.
					var btn = new UIButton{Tag=1, BackgroundColor = UIColor.Clear, Frame = new CGRect(0,0, 320,44 * cell.CellHeight) };

					btn.TouchDown += (object sender, EventArgs e) =>
					{
						AddHighlight(subView);
					};

					
					btn.TouchCancel += (object sender, EventArgs e) =>
					{
						RemoveHighlight(subView);
					};

					// A worker thread queues work on the main thread. There it sleeps 50 ms and
					// queues the end of the highlight and the selection, so the shrink stays
					// visible briefly.
					btn.TouchUpInside += (object sender, EventArgs e) =>
					{
						var subCell = subView;
						new System.Threading.Thread(delegate()
						    {
							subCell.BeginInvokeOnMainThread(delegate()
							    {
							    System.Threading.Thread.Sleep(50);
								subCell.BeginInvokeOnMainThread(delegate()
								    {
								RemoveHighlight(subView);
								cell.SubCellSelect(subView);
								});
							    });
						    }).Start();
					};

					subView.AddSubview(btn);
					foreach(var uiView in subView.Subviews)
						if(uiView.Tag == 2)
						{
							// Brings the first tag-2 view in front of the new button.
							subView.BringSubviewToFront(uiView);
							break;
						}
				}
			}
		}

		/// <summary>
		/// Shrinks the first tag-2 subview to 0.9 over 0.15 seconds, centered 10 points above the
		/// cell's middle. It runs directly on the main thread, otherwise it is sent there.
		/// </summary>
		void AddHighlight(UIView cell)
		{
			foreach(var uiview in cell.Subviews)
			{
				if(uiview.Tag == 2)
				{
					if(NSThread.IsMain)
					{
						UIView.Animate(0.15, () =>
						                        {
                                	                                uiview.Center = new CGPoint(cell.Frame.Size.Width/2, cell.Frame.Size.Height/2 - 10);
					                                uiview.Transform = CGAffineTransform.MakeScale(0.9f, 0.9f);
								});
					}
					else
						uiview.InvokeOnMainThread(delegate
										{							
                                        UIView.Animate(0.15, () =>
                                                                {
                                                                        uiview.Center = new CGPoint(cell.Frame.Size.Width/2, cell.Frame.Size.Height/2 - 10);
                                                                        uiview.Transform = CGAffineTransform.MakeScale(0.9f, 0.9f);
                                                                });
                                });
					break;
				}
			}	
		}

		/// <summary>
		/// Always sent through the main thread; restores scale 1 over 0.25 seconds, with the same
		/// center as the highlight.
		/// </summary>
		void RemoveHighlight(UIView cell)
		{
			foreach(var uiview in cell.Subviews)
			{
				if(uiview.Tag == 2)
				{
					uiview.InvokeOnMainThread(delegate 
										{
					UIView.Animate(0.25, () =>
					                     {
                                	                uiview.Center = new CGPoint(cell.Frame.Size.Width/2, cell.Frame.Size.Height/2 - 10);
					                		uiview.Transform = CGAffineTransform.MakeScale(1f, 1f);
					});
					});
                                	break;
                        	}
                	}
		}

		void CellSelect(NSIndexPath indexPath, int subIndex)
		{
			var src = source as ITableViewSourceDelegate<T>;
			if(src !=null)
			{
				// Flat index is row * columns + subIndex: row 2, 3 columns and column 1 give 7.
				// Nothing happens unless the source implements ITableViewSourceDelegate<T>.
				src.CellSelected(indexPath.Section, indexPath.Row*columns+subIndex, this.source.GetItemAt(indexPath.Section, indexPath.Row*columns+subIndex));
			}
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			// Deselects without animation; the item is selected through the tap buttons instead.
			tableView.DeselectRow(indexPath, false);
		}

		public override void DraggingStarted(UIScrollView scrollView)
		{
			
		}
		
		public override void DraggingEnded(UIScrollView scrollView, bool willDecelerate)
		{
			
		}
		
		public override void Scrolled(UIScrollView scrollView)
		{
			 
		}

		public delegate float CalculateHeightForRow(T item, UIKit.UITableView tableView, Foundation.NSIndexPath indexpath);
	}
}
