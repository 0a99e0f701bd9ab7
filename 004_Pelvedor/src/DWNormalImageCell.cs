/*
 * An image cell variant that adds a user-name label and a separator to the inherited date, text
 * and image views. It positions the name and text relative to the date label, then loads each
 * relative image view scaled to fill the content view.
 */
using System;
using System.Drawing;
using System.Threading;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.New;

namespace Pelvedor
{
internal class DWNormalImageCell : DWDoubleListItemWithImage, IImageDateNameTextCell
	{
		public UILabel UserNameLabel;
		public UIView borderView;
		private string currentImage;

		protected override void BindHolder(LayoutTemplate layout)
		{
			UserNameLabel = new DWLabel { Font = DWStyle.WLightFont, TextColor = UIColor.Black };

			Seperator = new DWThumbCell(UITableViewCellStyle.Default, "Line");

			ContentView.AddSubviews(Seperator, UserNameLabel);

			layout?.Build(this, UserNameLabel, Seperator, Image);
		}
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

			// The name sits 4 below the top and takes the date label's size.
			UserNameLabel.Frame = new CGRect(UserNameLabel.Frame.X, 4, DateLabel.Frame.Width, DateLabel.Frame.Height);

			// The text starts 7 past five sevenths of the content width; for example, 350 gives
			// 257. Its top is 2 below the date label and its bottom is 8 above the cell's bottom.
			TextView.Frame = new CGRect(((this.ContentView.Frame.Width / 7) * 5) + 7, DateLabel.Frame.Bottom + 2, DateLabel.Frame.Width, this.ContentView.Frame.Height - DateLabel.Frame.Bottom - 8);

		}

		public void SetData(string image, DateTime date, string name, string text)
		{
			currentImage = image;
			DateLabel.Text = date.DateTimeString();
			UserNameLabel.Text = name;
			TextView.Text = text;

			ForEachSubview<DWImageView>(imageView =>
			{
				if(imageView.RelativeToImageCell)
				{
					imageView.TransformOrigin(DWAnchor.MiddleCenter);

					imageView.RelativeImageHorizontal = imageView.RelativeImageHorizontal;
					imageView.RelativeImageVertical = imageView.RelativeImageVertical;

					// Sleeps 35 ms for each image view that loads, on the calling thread.
					try { Thread.Sleep(35); } catch { }

					// The check is true only while the cell still shows this image, so a load
					// finishing after newer data has been set can be told apart.
					imageView.LoadScaledToFill(image, ContentView, () => currentImage == image);
				}
			});
		}

		/// <summary>
		/// Whatever value is assigned, the text view gets a 5-point inset on every side.
		/// </summary>
		public bool Geflipped { set { TextView.TextContainerInset = new UIEdgeInsets(5, 5, 5, 5); } }
	}
}
