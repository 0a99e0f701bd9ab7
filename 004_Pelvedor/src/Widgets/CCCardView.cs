/*
 * A view that shows one customer card: the holder's name, the points and a QR code of the card
 * number, stacked vertically. UpdateCustomerCard reads the card through CustomerCardInfo.Load. If
 * the card belongs to the signed-in user (same email), it copies the points into that user's
 * cached CustomerInfo. It then fills the labels and lays them out on the main thread, and writes
 * the QR image. Setting SourceControl sizes the view to a panel and adds it there, and CleanUp
 * removes it again. DrawCard stacks five stroked arc layers on the view's own layer.
 */
using System;
using Environment;
using CoreAnimation;
using CoreGraphics;
using UIKit;

namespace Pelvedor.Widgets
{
	internal class CCCardView : UIView
	{
		/// <summary>
		/// Vertical layout holding the name, points and QR views; it is added as a subview only
		/// when the first card is shown (see UpdateCustomerCard).
		/// </summary>
		private DWLinearLayout linContent;
		private DWLabel lblFullName;
		private DWLabel lblPoints;
		private DWImageViewLayout imgQrCode;
		/// <summary>
		/// Both public constructors run Initialize so the labels and layout exist before
		/// UpdateCustomerCard writes to them.
		/// </summary>
		public CCCardView ()
		{
			Initialize ();
			BackgroundColor = UIColor.Clear;
		}

		public CCCardView (CGRect frame):base(frame)
		{
			Initialize ();
			BackgroundColor = UIColor.Clear;
		}

		protected CCCardView (IntPtr ptr) : base (ptr)
		{
		}
		private void Initialize ()
		{
			// Name and points labels share the brown text colour, stay on one line and shrink
			// their font to fit the width.
			lblFullName = new DWLabel {
				TextAlignment = UITextAlignment.Right,
				TextColor = UIColor.FromRGBA (121, 85, 53, 255), Lines = 1,
				AdjustsFontSizeToFitWidth = true
			};
			lblPoints = new DWLabel {
				TextAlignment = UITextAlignment.Left,
				TextColor = UIColor.FromRGBA (121, 85, 53, 255), Lines = 1,
				AdjustsFontSizeToFitWidth = true
			};
			imgQrCode = new DWImageViewLayout {ContentMode=UIViewContentMode.ScaleAspectFit};
			linContent=new DWLinearLayout{Orientation=Orientation.Vertical,
				Subviews=new UIView[]{lblFullName, lblPoints, imgQrCode}.AssignTranslatesConstraints()
			};
		}

		private void DrawCard ()
		{
			// inset is half the view's width and is both the arc centre coordinate and the layer
			// size; for a width of 300 the arcs are centred at (150,150) with radius 75, in
			// 150x150 layers positioned at (150,150).
			var inset = Bounds.GetMaxX () / 2;
			// All five arcs share centre and radius and start at angle 0; their end angles near
			// ±3.2 radians with mixed clockwise flags make each one close to a half circle.
			var bezierPath = new [] { 
			UIBezierPath.FromArc(new CGPoint(inset,inset),inset/2,0,(nfloat)(-3.2),false),
			UIBezierPath.FromArc(new CGPoint(inset,inset),inset/2,0,(nfloat)3.1,true),
			UIBezierPath.FromArc(new CGPoint(inset,inset),inset/2,0,(nfloat)(-3.3),true),
			UIBezierPath.FromArc(new CGPoint(inset,inset),inset/2,0,(nfloat)3.2,false),
			UIBezierPath.FromArc(new CGPoint(inset,inset),inset/2,0,(nfloat)(-3.2),false)
			};
			// Stroke colours alternate white and translucent green, with no fill; layer i gets
			// path i in the loop below.
			var borderLayer = new [] {
				new CAShapeLayer {Bounds=new CGRect(0,0,inset,inset),Position=new CGPoint(inset,inset),StrokeColor=UIColor.White.CGColor,FillColor=UIColor.Clear.CGColor},
				new CAShapeLayer {Bounds=new CGRect(0,0,inset,inset),Position=new CGPoint(inset,inset),StrokeColor=UIColor.FromRGBA(27,118,89,215).CGColor,FillColor=UIColor.Clear.CGColor},
				new CAShapeLayer {Bounds=new CGRect(0,0,inset,inset),Position=new CGPoint(inset,inset),StrokeColor=UIColor.White.CGColor,FillColor=UIColor.Clear.CGColor},
				new CAShapeLayer {Bounds=new CGRect(0,0,inset,inset),Position=new CGPoint(inset,inset),StrokeColor=UIColor.FromRGBA(27,118,89,215).CGColor,FillColor=UIColor.Clear.CGColor},
				new CAShapeLayer {Bounds=new CGRect(0,0,inset,inset),Position=new CGPoint(inset,inset),StrokeColor=UIColor.White.CGColor,FillColor=UIColor.Clear.CGColor}
			};
			// Layers are appended in array order, so later strokes draw over earlier ones; nothing
			// is removed first, so each call adds five more sublayers.
			for (int i = 0; i < bezierPath.Length; i++) {
				borderLayer[i].LineWidth = 35;
				borderLayer [i].Path = bezierPath[i].CGPath;
				this.Layer.AddSublayer (borderLayer[i]);
			}
		}

		internal const string WidgetTypeName = "CustomerCard";

		/// <summary>
		/// The number of the card shown.
		/// </summary>
		internal string CustomerCard { get; private set; }

		/// <summary>
		/// The card as the portal last gave it; null until loaded.
		/// </summary>
		internal CustomerCardInfo Card { get; private set; }

		internal Pelvedor.UIViewLayouter Layouter { get; set; }

		/// <summary>
		/// Passed to the panel when SourceControl is set and told Completed once, on the first card
		/// shown; it must be set before SourceControl for the panel to receive it.
		/// </summary>
		internal LayoutBindingService LayoutBindingService { get; set; }

		UIView sourceControl;

		/// <summary>
		/// The panel the card is shown in: the card fills it.
		/// </summary>
		internal UIView SourceControl
		{
			get { return sourceControl; }
			set
			{
				// The field is stored even for null, but a null value neither detaches nor resizes
				// the view; CleanUp does the detaching.
				sourceControl = value;
				if (value == null)
					return;
				// The frame copies the panel's bounds only at assignment; later panel resizes are
				// not followed here.
				Frame = value.Bounds;
				value.AddSubview(this);
				// Only DWFrameLayout panels receive the binding service.
				var panel = value as DWFrameLayout;
				if (panel != null)
					panel.LayoutBindingService = LayoutBindingService;
			}
		}

		/// <summary>
		/// The card of the number (as scanned, or of the signed-in user) is read at the portal and
		/// shown: the holder's name, the points and the number's QR code.
		/// </summary>
		internal void UpdateCustomerCard(string card)
		{
			// CustomerCard first holds the requested number; after a successful load it is
			// replaced by the portal's CardId, and on a failed load it keeps the input while Card
			// becomes null and the labels stay as they were.
			CustomerCard = card;
			var info = LoadCard(card);
			Card = info;
			if (info == null)
				return;
			CustomerCard = info.CardId;
			// The signed-in user's own card gives the user's standing (the points rewards are redeemed with).
			var user = ApplicationCache.ApplicationUser;
			// Emails are compared case-insensitively; the user's CustomerInfo is replaced by a new
			// object carrying only TotalPoints, which the reward details screen compares against a
			// reward's cost.
			if (user.IsLoggedIn && string.Equals(info.Email, user.Email, StringComparison.OrdinalIgnoreCase))
				user.CustomerInfo = new Pelvedor.DataModel.CustomerInfo { TotalPoints = info.Points };
			InvokeOnMainThread(() => {
				lblFullName.Text = info.Name;
				lblPoints.Text = info.Points + " points";
				// True only while linContent has no superview, i.e. on the first call, so the
				// layout is added once.
				var firstBinding = linContent.Superview == null;
				if (firstBinding)
					AddSubview(linContent);
				// The layout is measured at the current width before it is arranged into the
				// bounds.
				linContent.Measure(Bounds.Width, false);
				linContent.Arrange(Bounds);
				// The layout is bound once, when it first shows a card.
				if (firstBinding && LayoutBindingService != null)
					LayoutBindingService.Completed();
			});
			// The QR code encodes the card id at 200x200 and is written on the calling thread;
			// only the image assignment is sent to the main thread.
			var barcode = new ZXing.Mobile.BarcodeWriter {
				Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.QrCode.QrCodeEncodingOptions { Height = 200, Width = 200 }
			};
			UpdateQRCodeImage(barcode.Write(info.CardId));
		}

		/// <summary>
		/// Static, so the reward details screen can look up the signed-in user's card by email
		/// without a view.
		/// </summary>
		internal static CustomerCardInfo LoadCard(string card)
		{
			return CustomerCardInfo.Load(card);
		}

		/// <summary>
		/// The card leaves its panel.
		/// </summary>
		internal void CleanUp()
		{
			RemoveFromSuperview();
			// The field is cleared directly, so the setter's attach logic does not run.
			sourceControl = null;
		}

		internal void UpdateQRCodeImage(UIImage image)
		{
			if(image!=null){
				// The image is rebuilt from its CGImage at scale 1 with DownMirrored orientation,
				// which displays it flipped vertically.
				image=new UIImage(image.CGImage,1,UIImageOrientation.DownMirrored);
				InvokeOnMainThread (() => imgQrCode.Image=image);
			}
		}
	}
}
