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
		/// <summary>
		/// Shows the text the getter gives ("text").
		/// </summary>
		internal void Bind (string name, Func<object> value)
		{
			if (name == "text")
				Text = value () as string;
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

		/// <summary>
		/// A label of the text in the system font of the size and weight, colour, alignment,
		/// number of lines (0: as many as needed) and line breaks given.
		/// </summary>
		public DWLabel (CGRect rect, string text, float size, UIFontWeight weight, UIColor color, UITextAlignment alignment, int lines, UILineBreakMode lineBreak) : this (rect)
		{
			Text = text;
			Font = UIFont.SystemFontOfSize (size, weight);
			TextColor = color;
			TextAlignment = alignment;
			Lines = lines;
			LineBreakMode = lineBreak;
		}

		EventHandler touchUpInside;

		/// <summary>
		/// What a tap on the label does; set, the label takes taps.
		/// </summary>
		internal EventHandler TouchUpInside {
			get { return touchUpInside; }
			set {
				if (touchUpInside == null)
					AddGestureRecognizer (new UITapGestureRecognizer (() => touchUpInside?.Invoke (this, EventArgs.Empty)));
				touchUpInside = value;
				UserInteractionEnabled = true;
			}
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
						// uses the text height.
						adjRect.Y += delta;
						adjRect.Height = textSize.Height;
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

		/// <summary>
		/// The layout parameters the label is placed by in its layout (its Layout).
		/// </summary>
		public DWLayoutParam LayoutParameters
		{
			get { return Layout; }
			set { Layout = value; }
		}

		/// <summary>
		/// Where the label sits in the room its layout gives it.
		/// </summary>
		public DWAlignment LayoutGravity { get; set; }

		/// <summary>
		/// How the label aligns its text across.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment
		{
			get { return (HorizontalAlignment)(int)TextAlignment; }
			set { TextAlignment = value == HorizontalAlignment.fill ? UITextAlignment.Justified : (UITextAlignment)(int)value; }
		}

		/// <summary>
		/// The label's width.
		/// </summary>
		public nfloat Width
		{
			get { return Frame.Width; }
			set { Frame = new CGRect(Frame.X, Frame.Y, value, Frame.Height); }
		}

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
		/// Shows the HTML text, rendered with the label's font and colour; gives the label back.
		/// </summary>
		internal DWLabel WithHtml(string html)
		{
			AttributedText = (html ?? string.Empty).GetAttributedString(Font.Name, Font.PointSize, TextColor.ToHexString(false), TextColor.ToHexString(false));
			return this;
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
