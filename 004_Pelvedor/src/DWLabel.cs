using System;
using UIKit;
using Foundation;
using CoreGraphics;
using System.Drawing;

namespace Pelvedor
{
	[Preserve (AllMembers = true)]
	internal class DWLabel : UILabel, IDWLayout, ILayoutTemplateControl
	{
		UIControlContentVerticalAlignment verticalAlignment;

		internal UIControlContentVerticalAlignment VerticalAlignment
		{
			set
			{
				verticalAlignment = value;
			}
		}
		public DWLabel ()
		{
		}
		public DWLabel (IControlDataBinding dataBinding)
		{
			Binding = dataBinding;
		}

		/// <summary>
		/// A label with plain text; no layout parameters are needed for it.
		/// </summary>
		public DWLabel (string text)
		{
			base.Text = text;
		}

		// Called when created from code.
		public DWLabel (CGRect rect) : base (rect)
		{
			SetUp ();
		}

		// Called when created directly from a XIB file
		public DWLabel (IntPtr ptr) : base (ptr)
		{
			SetUp ();
		}

		void SetUp ()
		{

		}

		/// <summary>
		/// The app item a tap on this label opens.
		/// </summary>
		internal ApplicationItem AppItemContext { get; set; }

		EventHandler onClick;
		UITapGestureRecognizer tapRecognizer;

		/// <summary>
		/// Assigning replaces any earlier handler; a handler makes the label take taps.
		/// </summary>
		internal EventHandler OnClick
		{
			get { return onClick; }
			set
			{
				onClick = value;
				if (value != null && tapRecognizer == null)
				{
					tapRecognizer = new UITapGestureRecognizer (() => {
						var handler = onClick;
						if (handler != null)
							handler (this, EventArgs.Empty);
					});
					AddGestureRecognizer (tapRecognizer);
				}
				UserInteractionEnabled = value != null;
			}
		}

		/// <summary>
		/// Called with the tap when the label is tapped; a handler makes the label take taps.
		/// </summary>
		/// <summary>
		/// How much the label keeps to its text's width.
		/// </summary>
		internal UILayoutPriority ContentHugging
		{
			get { return (UILayoutPriority)(int)ContentHuggingPriority (UILayoutConstraintAxis.Horizontal); }
			set { SetContentHuggingPriority ((float)value, UILayoutConstraintAxis.Horizontal); }
		}

		internal Action<UITapGestureRecognizer> PressedAction
		{
			set
			{
				AddGestureRecognizer (new UITapGestureRecognizer (value));
				UserInteractionEnabled = true;
			}
		}

		public override void DrawText (CGRect rect)
		{
			bool doNotVAlign = false;
			
			// A label set to several lines is drawn by the base class as is, so vertical alignment
			// only applies to single-line or auto-sized text.
			doNotVAlign |= Lines > 1;
			doNotVAlign |= Lines == 0 && BaselineAdjustment == UIBaselineAdjustment.AlignBaselines;
			doNotVAlign |= TextAlignment == UITextAlignment.Justified;

			var height = SizeThatFits (rect.Size).Height;
			
			// Top alignment with text that already fills the frame needs no adjustment, so the
			// base drawing is used.
			if (doNotVAlign || (verticalAlignment == UIControlContentVerticalAlignment.Top && height == Frame.Height))
				base.DrawText (rect);
			else
			{
				CGSize textSize = StringSize (Text, Font, rect.Size, LineBreakMode);
				CGRect adjRect = rect;

				// Space left below the text; anything under 0.1 points counts as none, so
				// near-exact fits are not nudged by a fraction of a point.
				nfloat delta = (rect.Size.Height - textSize.Height);
				if (delta < 0.1f)
					delta = 0;

				switch (verticalAlignment)
				{
					case UIControlContentVerticalAlignment.Center:
					default:
						// Centering splits the spare space evenly: a 40-point rect with 20-point
						// text starts the text 10 points down.
						adjRect.Y += delta / 2f;
						adjRect.Height = textSize.Height;
						break;
					case UIControlContentVerticalAlignment.Top:
                        adjRect.Height = textSize.Height;
						break;
					case UIControlContentVerticalAlignment.Bottom:
						// Bottom alignment moves the origin down by the whole spare space and
						// keeps the full rect height.
						adjRect.Y = delta;
						break;
				}

				base.DrawText (adjRect);
			}
		}

		IControlDataBinding binding;

		public IControlDataBinding Binding
		{
			set
			{
				// While the interface builder glue is active the binding is ignored, so Value must
				// not be set in that mode.
				if (Settings.RuntimeInterfaceBuilderGlue)
					return;
				binding = value;
			}
		}

		public Object Value
		{
			set
			{
				binding.Value = value;
			}
		}

		nfloat lastHeight;
		public AMSize? DeclaredSize { get; set; }

		public DWLayoutParam Layout
		{
			get
			{
				return layoutParam;
			}
			set
			{
				// A new layout resets the cached height and takes its vertical alignment from the
				// layout parameters.
				verticalAlignment = value.VerticalAlignment;
				lastHeight = 0;
				layoutParam = value;
			}
		}
		DWLayoutParam layoutParam;

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Layout must be assigned before Text, since the setter reads layoutParam to
				// decide between plain and HTML text.
				if (layoutParam == null || layoutParam.NoHTML)
					base.Text = value;
				else
				{
					// HTML text is rendered with the label's current font and color, so set Font
					// and TextColor before Text.
					var atts = value.GetAttributedString (Font.Name, Font.PointSize, TextColor.ToHexString (false), TextColor.ToHexString (false));				
					AttributedText = atts;
				}
			}
		}
	
		/// <summary>
		/// The alignment of the text.
		/// </summary>
		public UITextAlignment Alignment
		{
			get { return TextAlignment; }
			set { TextAlignment = value; }
		}
}
}
