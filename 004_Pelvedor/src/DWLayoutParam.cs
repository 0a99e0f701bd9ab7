/*
 * Holds how one child view is sized and placed inside its parent layout: a width and height sizing
 * mode, margins, gravity, and a ClientSize that is either the measured size or, when a side is
 * negative, a side still to be filled from the parent. CalcFillWidth and CalcFillHeight turn such
 * a negative side into the parent's room less the margins. DoLayout then shifts the given origin
 * by gravity inside the room it is given and writes the control's frame. The parent layouts read
 * and write ClientSize while measuring, so it carries the child's current size between passes.
 */
using System;
using CoreGraphics;
using UIKit;
using System.Drawing;
using System.Linq;

namespace Pelvedor
{
    class DWLayoutParam
    {
        private DWAlignment contentAlignment;
        public DWAlignment ContentAlignment
        {
            get { return contentAlignment; }
            set { contentAlignment = value; }
        }
        UIView control;
        public UIView Control
        {
            get { return control; }
            set { control = value; }
        }

        public IDWLayout LayoutControl { get; private set; }

        /// <summary>
        /// The control's frame; without a control, a frame at the origin of the client size.
        /// Setting it moves the control and takes its size as the client size.
        /// </summary>
        public CGRect Frame
        {
            // Without a control the origin is zero, so only ClientSize matters here.
            get { return control != null ? control.Frame : new CGRect(CGPoint.Empty, ClientSize); }
            set
            {
                if (control != null)
                    control.Frame = value;
                ClientSize = new AMSize(value.Size);
            }
        }

        DWPadding margin = DWPadding.Zero;
        public DWPadding Margin { get { return margin; } set { margin = value; } }
        public AMSize MinSize { get; set; }
        public AMSize MaxSize { get; set; }
        DWAlignment gravity;
        public DWAlignment Gravity { get { return gravity; } set { gravity = value; } }

        /// <summary>
        /// The vertical part of Gravity as a control alignment; stretch or none gives Fill.
        /// </summary>
        public UIControlContentVerticalAlignment VerticalAlignment
        {
            get
            {
                // Only the vertical bits of gravity are compared; stretch, or no vertical bit at
                // all, falls to Fill.
                switch (gravity & VerticalAlignments.All)
                {
                    case VerticalAlignments.Top:
                        return UIControlContentVerticalAlignment.Top;
                    case VerticalAlignments.Center:
                        return UIControlContentVerticalAlignment.Center;
                    case VerticalAlignments.Bottom:
                        return UIControlContentVerticalAlignment.Bottom;
                    default:
                        return UIControlContentVerticalAlignment.Fill;
                }
            }
        }

        /// <summary>
        /// Text is shown as given instead of being read as HTML.
        /// </summary>
        public bool NoHTML { get; set; }

        /// <summary>
        /// The name of the design the layout was made for (e.g. "storebarcodesdk").
        /// </summary>
        public string Checksum { get; set; }
        public float Weight;

        float border;
        public float Border { set { border = value; } }
        string borderColor;
        public string BorderColor { set { borderColor = value; } }

        public AMSize ClientSize { set; get; }

        SizingType widthSizing;
        SizingType heightSizing;
        public SizingType WidthSizing { get { return widthSizing; } set { widthSizing = value; } }
        public SizingType HeightSizing { get { return heightSizing; } set { heightSizing = value; } }

		public DWLayoutParam(AMSize size)
		{
			ClientSize = size;
		}

        public void SetWidth(nfloat width)
        {
            ClientSize = new AMSize(width, ClientSize.HeightNF);
        }

        public void SetHeight(nfloat height)
        {
            ClientSize = new AMSize(ClientSize.WidthNF, height);
        }

        /// <summary>
        /// The width the control takes including its horizontal margins; ClientSize gets the width
        /// without them.
        /// </summary>
        public nfloat WidthWithMarginPadding
        {
            // Margins are taken off before storing, e.g. 320 with left and right margins of 10
            // stores a client width of 300.
            set { SetWidth(value - margin.Left - margin.Right); }
        }

        public void CalcFillWidth(IDWLayoutHost parentLayout)
        {
            // A negative width marks a side that fills its parent; a resolved width is left as it
            // is, so calling again does nothing.
            if (!(ClientSize.Width < 0))
                return;
            // During a forced measure the parent's requested client size is the room, otherwise
            // its bounds.
            var total = parentLayout.ForceMeasure ? parentLayout.MaxClientSize.Width : parentLayout.MaxSize.Width;
            var h = margin.Left + margin.Right;
            // Example: parent room 320, margins 10 and 10, MinSize width 0 gives 300. The height
            // is reset to -1 here, so CalcFillHeight must run after this to resolve it.
            ClientSize = new AMSize(Math.Max(MinSize.Width, total - h), -1);
            if (LayoutControl != null)
                LayoutControl.Layout.CalcFillWidth(parentLayout);
        }

        public void CalcFillHeight(IDWLayoutHost parentLayout)
        {
            if (!(ClientSize.Height < 0))
                return;
            var total = parentLayout.ForceMeasure ? parentLayout.MaxClientSize.Height : parentLayout.MaxSize.Height;
            var v = margin.Top + margin.Bottom;
            // Keeps the width already resolved; example: room 480, margins 5 and 5 gives 470, but
            // never less than MinSize height.
            ClientSize = new AMSize(ClientSize.Width, Math.Max(MinSize.Height, total - v));
            if (LayoutControl != null)
                LayoutControl.Layout.CalcFillHeight(parentLayout);
        }

        public void DoLayout(CGPoint point, AMSize maxSize, IDWLayoutHost parentLayout)
        {
            // A parameter set with no control places nothing.
            if (control == null)
                return;
            // Gravity only shifts a side that is resolved (not negative) and smaller than the
            // room; left, top or stretch leave the point as given.
            if (ClientSize.Width >= 0)
            {
                var w = maxSize.Width;
                if (ClientSize.Width < w)
                {
                    switch (gravity & HorizontalAlignments.All)
                    {
                        case HorizontalAlignments.Center:
                            // Example: width 100 in a room of 300 centred moves x by 100; aligned
                            // right it moves by 200.
                            point.X += (w - ClientSize.Width) / 2;
                            break;
                        case HorizontalAlignments.Right:
                            point.X += w - ClientSize.Width;
                            break;
                    }
                }
            }
            if (ClientSize.Height >= 0)
            {
                var h = maxSize.Height;
                if (ClientSize.Height < maxSize.Height)
                {
                    switch (gravity & VerticalAlignments.All)
                    {
                        case VerticalAlignments.Center:
                            point.Y += (h - ClientSize.Height) / 2;
                            break;
                        case VerticalAlignments.Bottom:
                            point.Y += h - ClientSize.Height;
                            break;
                    }
                }
            }

            var child = LayoutControl;
            bool wasHidden = control.Hidden;
            // A control with empty bounds whose width is fixed and resolved is shown and reset to
            // the identity transform before its frame is set, because a frame set on a transformed
            // view does not give the plain rectangle asked for.
            if (control.Bounds == CGRect.Empty && control != null && !widthSizing.IsWrapSize && ClientSize.Width >= 0)
            {
                control.Hidden = false;
                control.Transform = CGAffineTransform.MakeIdentity();
            }

            // When a nested layout control exists, its own bounds become the client size, so the
            // child's size wins over the one measured here.
            control.Frame = new CGRect(point, child == null ? ClientSize : ClientSize = new AMSize(((UIView) child).Bounds.Size));
            // Restores the hidden state taken before the reset above, so DoLayout does not change
            // visibility.
            if (wasHidden)
                control.Hidden = true;
        }

        /// <summary>
        /// Defaults to filling the parent in both directions.
        /// </summary>
        public DWLayoutParam()
            : this(SizingType.MatchParent, SizingType.MatchParent)
        {

        }
        public DWLayoutParam(SizingType width, SizingType height)
        {
            widthSizing = width;
            heightSizing = height;
        }
        /// <summary>
        /// Parameters by rule: FullFill fills its slot's width, as high as its content; a weight
        /// shares the width a horizontal layout leaves with the other weighted children.
        /// </summary>
        public DWLayoutParam(DWLayoutRule rule, float weight = 0)
            : this(rule == DWLayoutRule.FullFill ? SizingType.MatchParent : SizingType.WrapContent, SizingType.WrapContent)
        {
            Weight = weight;
        }

        public DWLayoutParam(DWLayoutParam other)
        {
            Margin = other.margin;
            MinSize = other.MinSize;
            MaxSize = other.MaxSize;
            Gravity = other.gravity;
            Border = other.border;
            BorderColor = other.borderColor;
            WidthSizing = other.widthSizing;
            HeightSizing = other.heightSizing;
            // Margin was assigned from the same value above; this second assignment leaves a copy
            // made by DWPadding.Copy.
            margin = other.margin.Copy(); 
        }


        public DWLayoutParam(LayoutDefinition cell)
            : this(cell.WidthSizing.ToLayoutMode(), cell.HeightSizing.ToLayoutMode())
        {
            var ma = cell.MarginArray;
            // One value is used for all four sides, two values repeat as first, second, first,
            // second, and four are taken in order; any other count keeps the zero margin.
            if (ma.Length == 1)
                Margin = new DWPadding(ma[0]);
            else if (ma.Length == 2)
                Margin = new DWPadding(ma[0], ma[1], ma[0], ma[1]);
            else if (ma.Length == 4)
                Margin = new DWPadding(ma[0], ma[1], ma[2], ma[3]);
            Border = cell.BorderWidth;
            BorderColor = cell.BorderColor;
            // Stretch stays the vertical gravity when the alignment text names none of top, bottom
            // or center.
            Gravity = VerticalAlignments.Stretch;
            string v = cell.Alignment;
            // The same alignment text is read twice, once for the vertical and once for the
            // horizontal part; e.g. "top center" gives Top with Center, while "center" alone gives
            // Center for both.
            if (v == null)
                Gravity = VerticalAlignments.Center;
            else if (v.Contains("top"))
                Gravity = VerticalAlignments.Top;
            else if (v.Contains("bottom"))
                Gravity = VerticalAlignments.Bottom;
            else if (v.Contains("center"))
                Gravity = VerticalAlignments.Center;
            v = cell.Alignment;
            // The horizontal part is ORed onto the vertical one; text naming no side adds no
            // horizontal bit.
            if (v == null)
                gravity |= HorizontalAlignments.Stretch;
            else if (v.Contains("left"))
                gravity |= HorizontalAlignments.Left;
            else if (v.Contains("right"))
                gravity |= HorizontalAlignments.Right;
            else if (v.Contains("center"))
                gravity |= HorizontalAlignments.Center;
            Weight = cell.Weight;
        }

        public void EnsureDefaultHeight(float height)
        {
            // Unless both sides already fill the parent, the parameters become full width with the
            // height of the content.
            if (widthSizing != SizingType.MatchParent || heightSizing != SizingType.MatchParent)
            {
                widthSizing = SizingType.MatchParent;
                heightSizing = SizingType.WrapContent;
            }
        }

        public static readonly SizingType FillParent = SizingType.MatchParent;
        public static readonly SizingType WrapContent = SizingType.WrapContent;

        public DWLayoutParam(UIView control)
            : this()
        {
            this.control = control;
        }

        /// <summary>
        /// Aliases of WidthSizing and HeightSizing over the same fields.
        /// </summary>
        public SizingType Width { get { return widthSizing; } set { widthSizing = value; } }
        public SizingType Height { get { return heightSizing; } set { heightSizing = value; } }
    }
}
