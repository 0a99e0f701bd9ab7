/*
 * Lays items out in a scroll view as rows of image views and grows the scroll view once every row
 * has its images. The constructor takes up to the given number of columns of items per row, maps
 * each item to an image string with resolveImage, and lets an ImageRow build one view per image.
 * It then stacks the rows and hands each item its view. Each row counts image changes and calls
 * RowComplete after the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Creates a grid of images that are downloaded asynchronously
	/// </summary>
	internal class ImageGrid<T>
	{
		private Action<T, DWImageView> callBack;
		private bool alignTop;
		private UIScrollView scrollView;
		private List<T> items;
		private List<ImageRow> Rows;

		public ImageGrid(UIScrollView scrollView, CGRect rect, List<T> items, int columns, int maxRows, Func<T, string> resolveImage, Action<T, DWImageView> callBack, bool alignTop)
		{
			this.callBack = callBack;
			this.alignTop = alignTop;
			this.scrollView = scrollView;
			this.items = items;
			Rows = new List<ImageRow>();
			int index = 0;
			int addedRows = 0;
			nfloat y = rect.Y;

			// A maxRows of 0 or less means a cap of 1000 rows.
			if (maxRows <= 0)
			{
				maxRows = 1000;
			}

			while (index < items.Count)
			{
				if (addedRows >= maxRows)
				{
					break;
				}

				List<T> images = new List<T>();
				// Fills rows in order. With 7 items and 3 columns, the rows hold 3, 3 and 1 items.
				for (int col = 0; col < columns;col++)
				{
					if (index >= items.Count)
					{
						break;
					}

					images.Add(items[index]);
					index++;
				}

				ImageRow row = new ImageRow(addedRows, RowComplete);

				row.MakeImageViews(this.scrollView, rect, images.Select(resolveImage), columns);

				// Rows are stacked under each other, and each item is handed its image view.
				if (row.ImageViews != null)
				{
					row.Y = y;
					y += row.RowHeight;

					if (callBack != null)
					{
						for (int k = 0; k < images.Count; k++)
						{
							// images and ImageViews share their order, so item k gets view k.
							callBack(images[k], row.ImageViews[k]);
						}
					}
				}

				Rows.Add(row);
				addedRows++;
			}
		}

		private void RowComplete(ImageRow theRow)
		{
			// Acts only when every row has a positive height. It then sets the scroll view to
			// origin (0,0), width 320 and the total height, but only if that total exceeds its
			// current height.
			if (Rows.All(x => x.RowHeight > 0))
			{
				double total = Rows.Sum(x => (double) x.RowHeight);
				if (total > scrollView.Frame.Height)
				{
					scrollView.Frame = new CGRect(0, 0, 320, total);
				}
			}
		}

		internal class ImageRow
		{
			public List<DWImageView> ImageViews;
			public int index;
			private int imagesToDownload;
			private Action<ImageRow> rowComplete;
			private nfloat height;

			public ImageRow(int index, Action<ImageRow> rowComplete)
			{
				imagesToDownload = 0;
				this.rowComplete = rowComplete;
				this.index = index;
			}

			public nfloat Y
			{
				set
				{
					if (ImageViews == null)
					{
						return;
					}

					foreach (DWImageView imageView in ImageViews)
					{
						imageView.Frame = new CGRect(imageView.Frame.X, value, imageView.Frame.Width, imageView.Frame.Height);
					}
				}
			}

			public nfloat RowHeight { get { return ImageViews.Max(x => x.Frame.Height); } }

			public void MakeImageViews(UIView parent, CGRect rect, IEnumerable<string> Images, int columns)
			{
				if (Images.Count() == 0)
				{
					return;
				}

				ImageViews = new List<DWImageView>();
				imagesToDownload = Images.Count();
				
				for (int i = 0; i < Images.Count(); i++)
				{
					DWImageView imageView = new DWImageView(new CGRect(0, 0, 160, 160),
						Images.ElementAt(i));

					imageView.Tag = i;
					// The image view starts at 160x160, so this scales it to a square with a side
					// equal to the column width. For a rect width of 320 and 2 columns, each view
					// is 160 wide and 160 high, at X 0 and 160.
					height = (rect.Width / columns) / imageView.Frame.Width * imageView.Frame.Height;
					imageView.Frame = new CGRect(i * (rect.Width / columns), 0, rect.Width / columns, height);

					imageView.OnImageChanged += ImageUpdated;
					imageView.TranslatesAutoresizingMaskIntoConstraints = true;

					ImageViews.Add(imageView);
					parent.AddSubview(imageView);
				}
			}

			private void ImageUpdated(object sender, bool gotImage)
			{
				// Counts down on every change, whether or not an image arrived, so a failed
				// download still completes the row.
				imagesToDownload--;
				if (imagesToDownload == 0 && rowComplete != null)
				{
					rowComplete(this);
				}
			}
		}
	}
}
