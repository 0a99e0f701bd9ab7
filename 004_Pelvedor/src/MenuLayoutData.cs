/*
 * Holds a menu's layout settings: column and row counts, paddings, alignments, font, cell height,
 * icon placement and highlight colors. SetLayoutWidthForChild counts the items. LayoutCell or
 * AdjustMenuToFitScreen then uses that count and the screen height to choose a top padding that
 * centers the rows vertically, after RemoveVerticalPadding trims a few points. The constructor
 * taking a widget reads icon, background and bar options from its item's properties, keeping the
 * defaults for values that are missing or do not parse.
 */
using System;
using System.Linq;
using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	internal partial class MenuLayoutData
	{
		public float _columns;
		/// <summary>
		/// _rows gates AdjustMenuToFitScreen and decides the one-row modifier in
		/// RemoveVerticalPadding; Rows and WeergaveNummer both write it.
		/// </summary>
		public nint _rows;
		public int MenuDepth;
		public string itemImageId;
		public string itemImagePressedId;
		
		public DWPadding ItemImagePadding;
		public DWPadding TextPadding;
		public DWPadding IconPadding;
		public DWPadding GlobalPadding;
		public DWPadding GlobalPaddingExtra;
		public DWAlignment ItemImageAlignment;
		public DWAlignment TextAlignment;
		public DWAlignment IconAlignment;
		public DWAlignment GlobalAlignment;
		public bool boldFont = false;
		public nfloat FontSize = 16;
		public nfloat CellHeight = 64;
		public bool Paging = false;
		public bool ScrollHorizontal = false;
		public int WeergaveNummer{ set{_rows=value;}}
		int numberOfMenuItems;
		public bool highlightBackgroundOnSelect = false;
		public bool AutoAdjust = false;
		public string HeaderTekst;
		public string TopImage;
		public string TopImageUrl;
		/// <summary>
		/// Slide locking is allowed only when the menu neither pages nor scrolls horizontally.
		/// </summary>
		public bool CanLockSlideInLandscape{ get{ return !(this.Paging || this.ScrollHorizontal);} }

        public string FacebookVerticalMenuSeperator = "/ ";

		public int MaxLinesTitle { get; private set;}
		public float Columns
		{
			set{
				_columns = value;
			}
		}
		public nint Rows
		{
			set{
				_rows = value;
			}
		}

		public bool DynamicRowHeight { get{ return false;} }

		public bool IsImageMenu { get { return itemImageId != null || itemImagePressedId != null; } }

		/// <summary>
		/// Bottom-left or bottom-right icon alignment; IsIconenMenu is also true for the three
		/// vertically centered alignments in TextBesideIcon.
		/// </summary>
		public bool IconOnderop { get { return this.IconAlignment == (DWAlignment.Bottom | DWAlignment.Left) || this.IconAlignment == (DWAlignment.Bottom | DWAlignment.Right); } }
		public bool TextBesideIcon { get { return this.IconAlignment == (DWAlignment.VerticalCenter | DWAlignment.Left) || this.IconAlignment == (DWAlignment.VerticalCenter | DWAlignment.Right) || this.IconAlignment == (DWAlignment.VerticalCenter | DWAlignment.HorizontalCenter); } }
		public bool IsIconenMenu { get { return this.IconOnderop || this.TextBesideIcon; } }
		ApplicationItem model;
		int menuItemCount;

	    public MenuLayoutData ()
		{
		}

        public float ExtraVerticalOffsetForScrollIndicator { get{ return 0f;}}
        public int TextSizeForAndroid { get{ return 14;}}

		internal void RemoveVerticalPadding (nfloat amount)
		{
            float modifieramountforios = 0.0f;

            // TextSizeForAndroid is always 14, so neither adjustment below applies, and the
            // modifier is 4.5 with one row and 0 otherwise.
            if (_rows == 1)
                modifieramountforios = 4.5f;

            if(TextSizeForAndroid < 14){
                modifieramountforios -= (14-TextSizeForAndroid)*1.3f;
            }

            if(TextSizeForAndroid > 22)
            {
                modifieramountforios += (22-TextSizeForAndroid)/2;
            }


            // Vertically centered alignments lose amount at the top and amount plus the modifier
            // at the bottom: amount 4 with one row takes 4 from Top and 8.5 from Bottom.
            if (this.GlobalAlignment == (DWAlignment.VerticalCenter | DWAlignment.Left) || this.GlobalAlignment == (DWAlignment.VerticalCenter | DWAlignment.Right) || this.GlobalAlignment == (DWAlignment.VerticalCenter | DWAlignment.HorizontalCenter)) {
				// remove vertical padding
				switch (this.GlobalAlignment) {
				case (DWAlignment.VerticalCenter | DWAlignment.Left):
				case (DWAlignment.VerticalCenter | DWAlignment.Right):
					this.GlobalPadding.Top -= amount;
					this.GlobalPadding.Bottom -= amount + modifieramountforios;
					break;
				case (DWAlignment.VerticalCenter | DWAlignment.HorizontalCenter):
                    this.GlobalPadding.Top -= amount;
                    this.GlobalPadding.Bottom -= amount + modifieramountforios;
					break;
				}
			} else if (this.GlobalAlignment == (DWAlignment.Top | DWAlignment.Left) || this.GlobalAlignment == (DWAlignment.Top | DWAlignment.HorizontalCenter) || this.GlobalAlignment == (DWAlignment.Top | DWAlignment.Right)) {
				this.GlobalPadding.Top -= amount;
			} else {
				// Every alignment that is neither vertically centered nor top-aligned, bottom ones
				// included, loses padding only at the bottom.
				this.GlobalPadding.Bottom -= amount + modifieramountforios;
			}
		}

		public void AdjustMenuToFitScreen (nfloat topImageHeight)
		{
			if (this._rows > 0) {
				// Each call trims the padding again, so repeated calls keep reducing it.
				this.RemoveVerticalPadding (4);
				var sheight = UIScreen.MainScreen.Bounds.Height;
				// Rows needed for the counted items, with columns taken as at least 1: 10 items in
				// 2 columns give 5 rows; at most 6 rows count toward the height.
				var menuItemAmount = (int)Math.Ceiling (menuItemCount / Math.Max (1f, _columns));
				var aantal = Math.Min (6, menuItemAmount);
				var framemargin = this.CellHeight * aantal;
				// A NaN height, as LayoutCell passes, fails this check; DynamicRowHeight is always
				// false, so the height is never doubled.
				if (!(double.IsNaN ((double)topImageHeight)) && topImageHeight>0) {
					framemargin += topImageHeight;
				} else if(this.DynamicRowHeight) {
					framemargin *= 2;
				}
				// if framemargin < sheight padding must be added
				var statusbarheight = UIApplication.SharedApplication.StatusBarHidden == false ? UIApplication.SharedApplication.StatusBarFrame.Size.Height : 0;
				// Example: a 667-point screen, a 20-point status bar and 5 rows of 64 give 667 -
				// (320 + 20) = 327 free points.
				var offsety = sheight - (framemargin + statusbarheight);
				if (!(double.IsNaN ((double)offsety)) && offsety > 0) {
					// Free space in whole 64-point rows, 5 in the example; with none, the padding
					// stays as trimmed.
					this.numberOfMenuItems = (int)(offsety / 64);
					if (this.numberOfMenuItems > 0) {
						nfloat offsetyForDesignerMenu = offsety;

                        var IpadModifier = !UIDevice.CurrentDevice.UserInterfaceIdiom.HasFlag(UIUserInterfaceIdiom.Pad) ? 0 : 1;
                        // With AutoAdjust and more than 8 free rows, the top padding goes to 0 and
                        // half the free space goes to GlobalPaddingExtra.Top, the iPad addition
                        // canceling out; the subtraction below leaves Top at -2.
                        if (this.AutoAdjust && (this.numberOfMenuItems < 0 || numberOfMenuItems > 8))
						{
							this.GlobalAlignment = (DWAlignment.Top | DWAlignment.Left);
							this.GlobalPadding.Top = 0;
                            this.GlobalPaddingExtra.Top = (offsetyForDesignerMenu /2f) + IpadModifier;
                            GlobalPaddingExtra.Top -= IpadModifier;
						}
						else
						{
							this.GlobalAlignment = (DWAlignment.Top | DWAlignment.Left);
							// Half the free space plus 4.5 and the iPad addition: 327 / 2 + 4.5 =
							// 168 on a phone, then 166 after the subtraction below.
							this.GlobalPadding.Top = (offsety / 2f)+4.5f + IpadModifier;
						}
						this.GlobalPadding.Top -= 2;

					}
				} else if (!(double.IsNaN ((double)topImageHeight)) && topImageHeight > 0 && !double.IsNaN ((double)offsety) && Math.Abs (offsety) < 64) {
					// remove image height
					this.GlobalAlignment = (DWAlignment.Top | DWAlignment.Left);
					// Reached when the rows with the top image overrun the screen by less than 64
					// points; the menu is then top-aligned with no top padding.
					this.GlobalPadding.Top = 0;
				}
			}
		}

		/// <summary>
		/// Counts the child as a menu item; the caption with the most lines sets MaxLinesTitle.
		/// </summary>
		internal void SetLayoutWidthForChild (ApplicationItem child)
		{
			// The last non-null parent seen is kept as the model.
			model = child.Parent ?? model;
			menuItemCount++;
			// A caption with two line breaks counts 3 lines.
			if (child.Caption != null)
				MaxLinesTitle = Math.Max (MaxLinesTitle, child.Caption.Split ('\n').Length);
		}

		/// <summary>
		/// Fits the rows of the counted items to the screen, without a top image.
		/// </summary>
		internal void LayoutCell ()
		{
			AdjustMenuToFitScreen ((nfloat)float.NaN);
		}

		public UIFont Font{ get { return this.boldFont ? UIFont.BoldSystemFontOfSize (this.FontSize) : UIFont.SystemFontOfSize (this.FontSize); } }

		internal const string ICONPOS_LEFT = "left";
		internal const string ICONPOS_RIGHT = "right";
		internal const string ICONPOS_TOP = "top";

		/// <summary>
		/// Where the row icons go: ICONPOS_LEFT (the default), ICONPOS_RIGHT or ICONPOS_TOP.
		/// </summary>
		internal string PositionIcon { get; set; } = ICONPOS_LEFT;

		internal nfloat IconWidth { get; set; } = 44;

		internal nfloat MenuIconPadding { get; set; } = 10;

		internal UIColor HighlightColor { get; set; } = UIColor.Clear;

		internal UIColor HighlightIconColor { get; set; } = UIColor.Clear;

		internal UIColor StaticHighlightColor { get; set; } = UIColor.Clear;

		/// <summary>
		/// Whether the menu's bar shows while the menu is closed.
		/// </summary>
		internal bool ShowMenuOnLoad { get; set; }

		internal string BackgroundImageId { get; set; }

		/// <summary>
		/// Whether the bar shows the title of the chosen item.
		/// </summary>
		internal bool VisibleMenuSelectionIndication { get; set; } = true;

		/// <summary>
		/// The layout of the menu the widget shows, from its item's properties (MenuIconPosition,
		/// MenuIconWidth, MenuIconPadding, ShowMenuOnLoad, MenuBackgroundImage,
		/// VisibleMenuSelectionIndication); unset properties keep the defaults.
		/// </summary>
		internal MenuLayoutData(WidgetBase widget) : this()
		{
			model = widget == null ? null : widget.ApplicationItem;
			if (model == null)
				return;
			// The icon position string is taken as given, without a check against the ICONPOS
			// constants.
			PositionIcon = model["MenuIconPosition"] ?? PositionIcon;
			IconWidth = ReadNumber("MenuIconWidth", IconWidth);
			MenuIconPadding = ReadNumber("MenuIconPadding", MenuIconPadding);
			ShowMenuOnLoad = ReadFlag("ShowMenuOnLoad", ShowMenuOnLoad);
			BackgroundImageId = model["MenuBackgroundImage"];
			VisibleMenuSelectionIndication = ReadFlag("VisibleMenuSelectionIndication", VisibleMenuSelectionIndication);
		}

		nfloat ReadNumber(string key, nfloat fallback)
		{
			float value;
			// Parsed with the invariant culture, so 12.5 reads as 12.5, while 12,5 or a missing
			// value keeps the fallback.
			return float.TryParse(model[key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		bool ReadFlag(string key, bool fallback)
		{
			bool value;
			// bool.TryParse accepts true or false in any letter case; values such as 1 or yes keep
			// the fallback.
			return bool.TryParse(model[key], out value) ? value : fallback;
		}
	}
}
