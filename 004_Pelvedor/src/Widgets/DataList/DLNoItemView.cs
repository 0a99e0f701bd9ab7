using System.Collections.ObjectModel;
using CoreGraphics;
using UIKit;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// The view a DataList control shows when it has no rows: a centred text, or the headers of
    /// the parent record.
    /// </summary>
    internal class DLNoItemView : UIView
    {
        readonly UILabel label;

        internal DLNoItemView(CGRect frame) : base(frame)
        {
            label = new UILabel(new CGRect(0, 0, frame.Width, frame.Height));
            label.TextAlignment = UITextAlignment.Center;
            label.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
            AddSubview(label);
        }

        internal string Text
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        internal UIColor HighlightColor { get; set; }

        internal bool IsHidden
        {
            get { return Hidden; }
            set { Hidden = value; }
        }

        internal void SetupWithHeaders(ObservableCollection<LayoutTemplate> headers, CMSListContent parent = null, object splitview = null)
        {
            label.Hidden = headers != null && headers.Count > 0;
            foreach (var header in headers)
            {
                if (header == null || header.Root == null)
                    continue;
                if (parent != null)
                    header.DataBind(parent);
                AddSubview(header.Root);
            }
        }
    }
}
