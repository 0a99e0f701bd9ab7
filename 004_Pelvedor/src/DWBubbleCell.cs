/*
 * Builds the chat-bubble look of a thumb cell in LijnUit. A stretchable bubble image is placed
 * behind a text cell inside a container, and that container becomes both View and bubbleView. When
 * the cell is not flipped, the right-hand image is replaced by the mirrored left one with
 * different insets. After layout, the bubble is scaled vertically to the chosen image's height.
 */
using System.Drawing;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	internal partial class DWBubbleCell : DWThumbCell
	{
		private UIImage bubbleImageLeft;
		private UIImage bubbleImageRight;

		public override void LijnUit()
		{
			bubbleImageLeft = UIImage.FromBundle("chatBubble@2x.png");
			bubbleImageRight = UIImage.FromBundle("chatBubbleR@2x.png");

			// The insets are given as fractions.
			var insets = new UIEdgeInsets(2f / 33f, 6f / 40, 2f / 33f, 6f / 43);

			var bubbleText = new DWThumbCell(UITableViewCellStyle.Default, "Text");

			if(!geflipped)
			{
				bubbleImageRight = new UIImage(bubbleImageLeft.CGImage, bubbleImageLeft.CurrentScale, UIImageOrientation.UpMirrored);
				insets = new UIEdgeInsets(2f / 33f, 20f / 43, 2f / 33f, 6f / 40);
			}

			var bubbleView = new UIImageView(bubbleImageRight.CreateResizableImage(insets));

			UIView container = new UIView(new CGRect(0, 0, Frame.Width, Frame.Height));

			bubbleText.TransformOrigin(DWAnchor.BottomLeft);

			container.AddSubviews(bubbleView, bubbleText);

			container.DWMoveViewBy(Padding * 2);
			bubbleView.DWAnchorOnView(container, DWAnchor.TopLeft, DWAnchor.BottomLeft, 0);
			bubbleText.DWAnchorOnView(container, DWAnchor.BottomLeft, DWAnchor.BottomLeft, -DetailLabel.Frame.Height * 2 - 25);

			// Labels are set to one line of "b". Every subview then loses 20 in height, and image
			// views go behind the text.
			container.ForEachSubview<UIView>(v =>
			{
				if(v is UILabel)
					v.Size(v.Frame.Width, v.StringSize("b").Height);

				v.Size(null, v.Frame.Height - 20);

				if(v is UIImageView)
					container.SendSubviewToBack(v);
			});

			View = container;

			// The vertical scale is the image height over the view height; for example, a 66-high
			// image in a 33-high view gives a scale of 2. turnAround picks the right or left
			// image.
			bubbleView.TransformOrigin(DWAnchor.BottomLeft).Transform = CGAffineTransform.MakeScale(
				1,
				(turnAround ? bubbleImageRight : bubbleImageLeft).Size.Height / bubbleView.Frame.Height
			);

			container.DWMoveViewBy(bubbleView.Frame.Height - container.Frame.Height, Direction.Vertical);

			View.Size(null, bubbleView.Frame.Height);

			this.bubbleView = container;
		}

		protected UIView View;
		protected UILabel DetailLabel = new DWLabel();
		protected bool turnAround;

		protected float Padding
		{
			// A fixed 5, so the container first moves by 10.
			get { return 5; }
		}
	}
}
