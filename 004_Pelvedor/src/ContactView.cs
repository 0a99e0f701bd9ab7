/*
 * A contact widget that lists the item's name and address, then its phone, e-mail and website, in
 * a grouped table made on first use of TableView. Tapping a contact row builds a tel:, mailto: or
 * web URL and opens it through UIApplication. ContactCell places an optional title above a
 * word-wrapped content label and computes the cell height from string sizes. PreInitializeWidget
 * prepares the item before display: it fills in "openmapviaurl" from "geoEnabled" and fetches the
 * NodePanel image resource.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CoreGraphics;
using CoreLocation;
using Foundation;
using MapKit;
using MessageUI;
using Social;
using UIKit;
using Webfonts = ThemeEngine.Webfonts;

namespace Pelvedor
{
    [Widget("Contact")]
    class ContactView : WidgetBase, ISupportsLiveUpdate
    {
        List<CellsSection> cells;

        ApplicationItem childDetailMap;
        /// <summary>
        /// Keeps the location and sets the detail map only when both coordinates are nonzero; a
        /// location with latitude 0 or longitude 0 clears it.
        /// </summary>
        LocatieInfo CurrentLocation { set { location = value; childDetailMap = value != null && value.Latitude != 0 && value.Longtitude != 0 ? value.DetailMap : null; } }

        protected UIView emptyView;
        /// <summary>
        /// Each assignment builds a new rounded view holding the text, replacing any earlier empty
        /// view.
        /// </summary>
        public string EmptyViewText { set { emptyViewText = value; emptyView = new DWRoundedView(new UITextView { Font = DWStyle.WTFont, TextColor = DWStyle.Black, Text = value }, DWStyle.Gray20); } }

        LocatieInfo location;
        MKMapView mapView;
        string emptyViewText;

        UIView header;

        /// <summary>
        /// Static, so it is shared by every contact view. ContactCell has its own separate
        /// LeftMargin.
        /// </summary>
        public static float LeftMargin;

        public ContactView()
        {
        }

        public ContactView(nint ptr) : base(ptr) { }

        /// <summary>
        /// The room between two sections of cells.
        /// </summary>
        internal static float SegmentHeight = 10;

        UITableView tableView;

        /// <summary>
        /// The table of the contact's cells, filling the screen; made, with its cells, on first use.
        /// </summary>
        UITableView TableView
        {
            get
            {
                // Cells, table and source are made once, together, so cells and the table's rows
                // come from the same list.
                if (tableView == null)
                {
                    cells = MakeCells();
                    tableView = new UITableView(View.Bounds, UITableViewStyle.Grouped) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
                    tableView.Source = new CellListTableViewSource(cells, UIColor.White);
                    View.AddSubview(tableView);
                }
                return tableView;
            }
        }

        /// <summary>
        /// The contact's cells from its item: its name and address, then its phone, e-mail and
        /// website, each opening what it names when tapped; only the values the item has.
        /// </summary>
        List<CellsSection> MakeCells()
        {
            var address = new List<UITableViewCell>();
            var contact = new List<UITableViewCell>();
            // Adds one cell to a section only when the item exists and its value for the key is
            // not empty. A null link makes a cell with no tap action.
            Action<List<UITableViewCell>, string, string, Func<string, string>> add = (section, title, key, link) =>
            {
                var value = Item == null ? null : Item.CustomInformation[key] as string;
                if (!string.IsNullOrEmpty(value))
                    section.Add(new ContactCell(title, value, link == null ? null : () => OpenWeburl(link(value))));
            };
            add(address, "Naam", "Name", null);
            add(address, "Adres", "Address", null);
            // Spaces are removed before building the URL, e.g. "012 345" becomes "tel:012345".
            add(contact, "Telefoon", "Phone", v => "tel:" + v.Replace(" ", ""));
            add(contact, "E-mail", "Email", v => "mailto:" + v);
            // The website value is opened as it stands, so it has to be a complete URL for NSUrl.
            add(contact, "Website", "Website", v => v);
            var sections = new List<CellsSection>();
            // Empty sections are left out, so section numbers shift: an item with no name or
            // address has Contact as section 0.
            if (address.Count > 0)
                sections.Add(new CellsSection("Adres", address.ToArray()));
            if (contact.Count > 0)
                sections.Add(new CellsSection("Contact", contact.ToArray()));
            return sections;
        }

        protected override void PlaceTopImageView(UIView view)
        {
            // The top view is only kept, not added to the hierarchy here.
            header = view;
        }

        protected override void HeightChangedOfTopImageView(DWTopContainer container, nfloat height)
        {
            // Keeps the map, when there is one, directly below the top image container when the
            // container's height changes.
            if (mapView != null)
                mapView.Frame = new CGRect(0, height, mapView.Frame.Width, mapView.Frame.Height);
        }

        protected void ShowEmptyView()
        {
            InvokeOnMainThread(delegate
            {
                emptyView.TransformCenterTo(View, t => t.Move(View.Frame.Width, View.Frame.Height));
                // The grey table background goes with the empty view; HideEmptyView sets it back
                // to white.
                TableView.BackgroundColor = DWStyle.Gray20;
            });
        }

        protected void HideEmptyView()
        {
            InvokeOnMainThread(delegate
            {
                TableView.BackgroundColor = UIColor.White;
            });
        }

        void ReloadCell(UITableViewCell sender)
        {
            var cell = TableView.IndexPathForCell(sender);

            TableView.BeginUpdates();
            // The cell's section is replaced by one holding only that cell, so the other rows of
            // that section leave the list before the row is reloaded.
            cells[(int)cell.Section] = new CellsSection(cells[(int)cell.Section].Header, cells[(int)cell.Section][(int)cell.Row]);
            TableView.ReloadRows(new[] { cell }, UITableViewRowAnimation.Automatic);
            TableView.EndUpdates();

        }

        void OpenWeburl(string url)
        {
            UIApplication.SharedApplication.OpenUrl(new NSUrl(url));
        }

        public override void ViewDidLayoutSubviews()
        {
            // Hack for full-width layout
            TableView.Bounds = new CGRect(TableView.Bounds.X, TableView.Bounds.Y, View.Bounds.Width, TableView.Bounds.Height);
        }
        #region ISupportsLiveUpdate implementation
        public void PerformUpdate(ApplicationItem target, PropertyBag changes)
        {
		}

        [ScriptProperty("Name", true)]
        public static void SetName(ApplicationItem item, string value)
        {
        }

        [ScriptProperty("Address", true)]
        public static void SetAddress(ApplicationItem item, string value)
        {
            // Only the Address property stores its value on the item.
            item.CustomInformation["Address"] = value;
        }
        #endregion

        [Obfuscation(Exclude = true)]
        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
			// The item's geoEnabled flag is used as the value for "openmapviaurl".
			applicationItem.CustomInformation.SetIfUnset("openmapviaurl", applicationItem.CustomInformation.GetBool("geoEnabled"));

			Log.Debug("Setting openmapurl is " + applicationItem.CustomInformation.GetObject("openmapviaurl"));

            // The stored NodePanel value is read as a numeric resource id. When the fetch
            // completes, the first result replaces the id under the same key; First throws if
            // there are no results.
            applicationItem.GetAppResources().getAppResourceByResourceTypeIdAndResourceId(
                37, // ResourceType: Image
                Convert.ToInt32(applicationItem.CustomInformation["NodePanel"]),
                "NodePanel",
                delegate (object sender, CompletedEventArgs a)
                {
                    applicationItem.CustomInformation["NodePanel"] = a.Results.First();
                },
                Consts.UIActionDefaultRestPolicy,
                "ApplicationItem PreInit =>"
            );
        }
    }

    internal partial class ContactCell : UITableViewCell, ITableCellsource, IApplyTheme
    {
        public static float LeftMargin;

        nfloat heightOffset;
        private Action onClick;
        public Action OnClick { get { return onClick; } private set { onClick = value; } }

        private UIView view;
        public UILabel ContentLabel, TitleLabel;
        nfloat contentViewHeight;

        /// <summary>
        /// A null action becomes a no-op, so OnClick can always be invoked.
        /// </summary>
        public ContactCell(string title, string content, Action OnClick, UIView view = null)
        {
            this.view = view;
            this.OnClick = OnClick ?? (() => {});
            SelectionStyle = UITableViewCellSelectionStyle.Gray;

            ContentLabel = new DWLabel { Font = Webfonts.WTFont, TextColor = DWStyle.Black, Text = content };

            if (title != null)
                TitleLabel = new DWLabel { Font = Webfonts.LightWTFont, TextColor = DWStyle.Black, Text = title };

            // The first height estimate uses the screen width minus 1.5 × LeftMargin, e.g. 320 -
            // 1.5 × 20 = 290.
            CalculateContentHeight(UIScreen.MainScreen.Bounds.Size.Width - (LeftMargin * 1.5f));

            ContentLabel.Layout(v => new CGRect(LeftMargin, 0, ContentView.Frame.Width - LeftMargin, contentViewHeight));
            ContentView.AddSubview(ContentLabel);

            if (TitleLabel != null)
            {
                ContentView.AddSubview(TitleLabel);

                ContentLabel.AnchorTo(TitleLabel, DWAnchor.BottomLeft).TransformOrigin(DWAnchor.TopLeft);
            }

            RefreshTextLayout();
        }

        void CalculateContentHeight(nfloat div)
        {
            var html = LeftMargin;
                   
			// Height = 1.5 × (title line + content line) + (half a "J" line of the extra view, if
			// any, + SegmentHeight + LeftMargin / 4). For example, lines of 20 and 18, no extra
			// view, SegmentHeight 10 and LeftMargin 20 give 57 + 10 + 5 = 72.
			contentViewHeight = (
                (TitleLabel == null ? 0 : TitleLabel.StringSize("J").Height) +
                ContentLabel.BreakStringSize("J", ContentView.Frame.Width - div * 2).Height
            ) * 1.5f + view.To(v => v is UIView ? v.StringSize("J", screenSizeCategory: -1f).Height / 2 : 0)
            .To(h => h + ContactView.SegmentHeight + html / 4);
        }

        public override void LayoutSubviews()
        {
            // The height is recomputed from the real frame width, since the constructor only had
            // the screen width.
            CalculateContentHeight(Frame.Width - heightOffset);

            // Refreshes TranslateY
            ContentLabel.Frame = new CGRect(ContentLabel.Frame.X, heightOffset, ContentLabel.Frame.Width, contentViewHeight + view.To(v => v is UIView ? v.StringSize("J").Height / v.Bounds.Height : 0f));
            if (TitleLabel != null)
            {
                TitleLabel.Frame = new CGRect(TitleLabel.Frame.X, 0, TitleLabel.Frame.Width, TitleLabel.Frame.Height);

                // The title sits above the content. With SegmentHeight 10, LeftMargin 20 and a
                // 20-high title, translate is -15 and the title's centre y becomes -15 + 5 = -10.
                double translate = -(ContactView.SegmentHeight + LeftMargin / 4);
                #pragma warning disable 0168
                try
                {
                    TitleLabel.Center = new CGPoint(ContentLabel.Center.X, translate + TitleLabel.Frame.Height / 4);
                } catch(Exception exc)
                {
                    // If setting the centre directly throws, the same offset is applied relative
                    // to the content label through TransformCenterTo.
                    TitleLabel.TransformCenterTo(ContentLabel, t => t.Move(0, translate + TitleLabel.Frame.Height / 4));
                }
                #pragma warning restore 0168
            }
            RefreshTextLayout();
        }

        /// <summary>
        /// The labels take their texts' room: the content label wraps, the title fits its text.
        /// </summary>
        void RefreshTextLayout()
        {
            // A Lines value of 0 lets the content label use as many lines as its text needs.
            ContentLabel.Lines = 0;
            if (TitleLabel != null)
                TitleLabel.SizeToFit();
        }

        public virtual void ApplyTheme()
        {
            // Content text takes the secondary colour of the "RealFontColor" scheme, either the
            // current theme's or the fallback.
            var grijs80 = ThemeManager.Instance.ColorSchemeForFallbackOrCurrent("RealFontColor").SecondaryColor;

            ContentLabel.Font = Webfonts.WTFont;
            ContentLabel.TextColor = grijs80;

            RefreshTextLayout();
        }
    }
}
