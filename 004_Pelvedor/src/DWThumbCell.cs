using System;
using System.Drawing;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
internal partial class DWThumbCell : UITableViewCell, IImageDateNameTextCell
	{
		public DWImageView Image;
		public UITextView TextView;
		public UILabel UserNameLabel;

		protected bool geflipped;
		protected UIView bubbleView;

		public DWThumbCell(UITableViewCellStyle cellStyle, string reuseidentifier) : base()
		{
			TextView = new UITextView { Font = DWStyle.LightWTFont, DataDetectorTypes = UIDataDetectorType.Link, TranslatesAutoresizingMaskIntoConstraints = true };
			DateLabel = new DWLabel { Font = DWStyle.WLightFont, AdjustsFontSizeToFitWidth = true, TextColor = UIColor.Gray, TranslatesAutoresizingMaskIntoConstraints = true };
			UserNameLabel = new DWLabel { Font = DWStyle.LightWTFont, TextColor = UIColor.White };
			Image = new DWImageView();

			// Image is assigned before this line, so a valid view is passed along with the
			// others.
			ContentView.AddSubviews(Image, DateLabel, TextView);
		}

		public bool Geflipped { set { geflipped = value; } }

		public virtual void LijnUit()
		{
		}

		public void SetData(string image, DateTime date, string name, string text)
		{
			DateLabel.Text = date.DateTimeString();
			UserNameLabel.Text = name;
			TextView.Text = text;

			ForEachSubview<DWImageView>(imageView =>
			{
				if(imageView.RelativeToImageCell)
				{
					imageView.TransformOrigin(DWAnchor.MiddleCenter);
					imageView.Transform = CGAffineTransform.MakeScale(
						ContentView.Frame.Width / imageView.Image.Size.Width,
						ContentView.Bounds.Height / imageView.Image.Size.Height
					);

					imageView.RelativeImageHorizontal = imageView.RelativeImageHorizontal;
					imageView.RelativeImageVertical = imageView.RelativeImageVertical;

					// Loads the image synchronously from the URL every time data is set.
					imageView.Image = UIImage.LoadFromData(NSData.FromUrl(NSUrl.FromString(image)));
				}
			});
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			Console.WriteLine("Maat van date " + DateLabel.Frame.Height);
		}

		public UILabel DateLabel;

		protected DWThumbCell() : this(UITableViewCellStyle.Default, null)
		{
		}

		protected void ForEachSubview<T>(Action<T> action) where T : UIView
		{
			ViewPlacementExtensions.ForEachSubview(this, action);
		}
	}
}
