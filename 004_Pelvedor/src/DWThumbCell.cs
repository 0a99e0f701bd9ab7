/*
 * The base table cell for an image, a date, a name and a text. SetData fills the labels and
 * reloads every relative image view, scaled to fill, with a check tied to the current image.
 * LijnUit does nothing here, and subclasses such as DWBubbleCell build their layout in it.
 * Subclasses reach ForEachSubview through the extension of the same name.
 */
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
		private string currentImage;

		protected bool geflipped;
		protected UIView bubbleView;

		public DWThumbCell(UITableViewCellStyle cellStyle, string reuseidentifier) : base()
		{
			// Links in the text are detected and made tappable.
			TextView = new UITextView { Font = DWStyle.LightWTFont, DataDetectorTypes = UIDataDetectorType.Link, TranslatesAutoresizingMaskIntoConstraints = true };
			DateLabel = new DWLabel { Font = DWStyle.WLightFont, AdjustsFontSizeToFitWidth = true, TextColor = UIColor.Gray, TranslatesAutoresizingMaskIntoConstraints = true };
			// The name label is created but not added to ContentView here.
			UserNameLabel = new DWLabel { Font = DWStyle.LightWTFont, TextColor = UIColor.White };
			Image = new DWImageView();

			// Image is assigned before this line, so a valid view is passed along with the
			// others.
			ContentView.AddSubviews(Image, DateLabel, TextView);
		}

		/// <summary>
		/// Only stores the flag; DWBubbleCell reads it when building the bubble.
		/// </summary>
		public bool Geflipped { set { geflipped = value; } }

		public virtual void LijnUit()
		{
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

					// Loads the image from the URL off the UI thread every time data is set; the
					// scale comes from the loaded image.
					imageView.LoadScaledToFill(image, ContentView, () => currentImage == image);
				}
			});
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			// Writes the date label's height to the console on every layout.
			Console.WriteLine("Maat van date " + DateLabel.Frame.Height);
		}

		public UILabel DateLabel;

		/// <summary>
		/// Gives subclasses the default style with no reuse identifier.
		/// </summary>
		protected DWThumbCell() : this(UITableViewCellStyle.Default, null)
		{
		}

		protected void ForEachSubview<T>(Action<T> action) where T : UIView
		{
			ViewPlacementExtensions.ForEachSubview(this, action);
		}
	}
}
