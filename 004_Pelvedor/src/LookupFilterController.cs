/*
 * A filter screen that shows an A–Z letter column, a Clear button and a close button. It works on
 * its own copy of the AMFilter found in the item's data source. Closing compares that copy with
 * the last filter in the item tree. If they differ, it replaces the "Usher" items with a new item
 * holding the copy and attaches that item to the list widget. Clear removes the theme's filter
 * values, resets every data source kind, refreshes the widget and calls the OnClose callback once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UIKit;
using Foundation;
using CoreGraphics;
using Pelvedor.Services.IOS;

namespace Pelvedor
{
	class LookupFilterController : TabMenuHeader
	{
		/// <summary>
		/// Set through OnClose, and it must be set before Clear runs. Clear calls it once and then
		/// drops it.
		/// </summary>
		Action close;
		AMFilter filter;

		public LookupFilterController (IntPtr ptr)
			: base (ptr)
		{
		}

		public LookupFilterController ()
		{
		}
		public Action OnClose { set { close = value; } }

		public override void ViewDidLoad ()
		{
			IAMFilter f;
			// Only an AMFilter counts. Any other IAMFilter, or no data source at all, leaves the
			// screen without buttons or letters and skips base.ViewDidLoad.
			f = ApplicationItem.GetDataSourceObject () as AMFilter;

			if (f == null)
				return;
			
			// Edits go to this copy. The source filter stays untouched until PopController adds
			// the copy as a new item.
			this.filter = new AMFilter { 
				FilterOn = f.FilterOn, 
				FilterValue = f.FilterValue, 
				Item = f.Item, 
				Appitem = f.Appitem, 
				ClaimType = f.ClaimType 
			};

			// The buttons and letters are laid out before base.ViewDidLoad runs.
			MakeClearButton ();
			MakeChildViews ();

			base.ViewDidLoad ();
		}

		/// <summary>
		/// Builds a new 26-letter array on each read. SubViews reads it only once, when it first
		/// builds its labels.
		/// </summary>
		public override System.Collections.IList CurrentCollection {
			get {
				return new char[] {
					  'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 
					  'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z'
				  };
			}
		}

		void MakeClearButton ()
		{
			var button = new UIButton ();
			button.SetTitle (LocalizedStrings.Instance.GetString ("Clear"), UIControlState.Normal);
			button.AlignItemLeft ();
			button.TouchUpInside += (sender, e) => Clear (filter);
			button.SizeToFit ();

			// The Clear button spans the full view width, and its height is that of its fitted
			// title.
			layout.Above (button, new CGRect (0, 0, View.Frame.Width, button.Frame.Height));
		}

		void MakeChildViews ()
		{
			var button = new UIButton ();
			button.SetImage (UIImage.FromBundle ("Images/Close.png").ChangeColor (UIColor.White), UIControlState.Normal);
			button.SetImage (UIImage.FromBundle ("Images/Close.png").ChangeColor (UIColor.White), UIControlState.Selected);
			button.TouchUpInside += (s, e) => PopController ();

			// The left inset of width minus 44 pins the close button to a 44-point strip at the
			// right edge.
			layout.Above (new UIView[] { button }, new UIEdgeInsets (0, View.Frame.Width - 44, 0, 0));

			// The letter column starts 44 points down, below the button row, and fills the rest of
			// the height.
			CGRect Rect = new CGRect (0, 44, View.Frame.Width, View.Frame.Height - 44);
			layout.VerticalOrder (Rect, SubViews.ToArray (), new DWPadding () { Top = 6, Bottom = 6, }, new DWPadding (0, 25, 0, 0));
		}

		void Clear (IAMFilter filter)
		{
			// The view is emptied and detached first. Then the five theme filter keys and each
			// data source's filtered state are reset.
			View.RemoveAllSubviewsRecurse ();
			RemoveFromParentViewController ();

			Theme.RemoveValue ("Filter");
			Theme.RemoveValue ("Filter2");
			Theme.RemoveValue ("Filter3");
			Theme.RemoveValue ("Filter4");
			Theme.RemoveValue ("Filter5");

			#region Remove all the filters from the datasource
			var usher = ApplicationItem.GetAppItem<UsherDataSource> ();
			usher.DataContent = null;
			var custom = ApplicationItem.GetAppItem<CustomDataSource> ();
			// Only the custom source gets its pre-filter content back, from PreviousValues. The
			// Usher and RSS contents are set to null instead.
			custom.DataContent = PreviousValues;
			var rss = ApplicationItem.GetAppItem<RssDataSource> ();
			rss.DataContent = null;

			var jams = ApplicationItem.GetAppItem<JAMSDataSource> ();
			jams.lookupResult = null;
			jams.Theme.RemoveValue ("LookupUrl");

			var remote = ApplicationItem.GetAppItem<RemoteDataSource> ();
			remote.MCD = null;
			remote.Url = remote.MCD != null ? remote.MCD.JsonUrl : null;
			// Without a Widget no list is refreshed, but the data sources are still reset.
			if (Widget != null)
				Widget.UpdateWidgetControllerTree (Widget.WidgetController);
			#endregion
			this.filter.FilterOn = this.filter.FilterValue = null;

			// Runs after all resets, so the callback sees the unfiltered state.
			close ();
			close = null;
		}

		void PopController ()
		{
			// Compares the last IAMFilter in the item tree with the edited copy. Only a change
			// replaces the "Usher" items and attaches the copy through the widget, so this path
			// needs Widget to be set. Either way the screen then pops or dismisses.
			if (PassedValuesChanged (new IAMFilter[] { this.ApplicationItem.FindLastAppItem<IAMFilter> (v => v is IAMFilter), this.filter })) {
				this.ApplicationItem.Data.RemoveAppItems (a => a.Widget == "Usher");
				var app = this.ApplicationItem.Add (this.filter);
				Widget.WidgetController.Attach (app);
				this.PopOrDismiss ();
			} else {
				this.PopOrDismiss ();
			}
		}

		void OnDismissFilter (object s, EventArgs e)
		{
			this.Theme.RemoveValue ("Filter");
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => {
				((DWWidgetViewController)this.ParentViewController).PopController ();
				this.PopOrDismiss ();
			});
		}

		void DismissFilter ()
		{
			this.Theme.RemoveValue ("Filter");
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => {
				((DWWidgetViewController)this.ParentViewController).PopController ();
				this.PopOrDismiss ();
			});
		}

		ViewLayout viewLayout;

		/// <summary>
		/// Places the screen's buttons and letters on its view.
		/// </summary>
		ViewLayout layout {
			// Created on first use, bound to this controller's view.
			get { return viewLayout ?? (viewLayout = new ViewLayout (View)); }
		}

		List<UIView> subViews;

		/// <summary>
		/// A label for each letter of the collection, stacked under the close button.
		/// </summary>
		List<UIView> SubViews {
			get {
				// Built once, with one right-aligned label per letter (26 in all). Later reads
				// return the same list.
				if (subViews == null) {
					subViews = new List<UIView> ();
					foreach (var letter in CurrentCollection)
						subViews.Add (new UILabel { Text = letter.ToString (), TextAlignment = UITextAlignment.Right });
				}
				return subViews;
			}
		}

		/// <summary>
		/// The content the list showed before it was filtered; clearing gives it back.
		/// </summary>
		internal object PreviousValues { get; set; }

		/// <summary>
		/// The list page the filter filters; null when it filters none.
		/// </summary>
		internal ListWidget Widget { get; set; }

		/// <summary>
		/// Whether the filters differ: on another field, or on another value. A missing filter
		/// counts as an empty one.
		/// </summary>
		bool PassedValuesChanged (IAMFilter[] filters)
		{
			// Every later filter is compared with the first one. A null filter counts as null
			// FilterOn and null FilterValue. For example, null against a filter with both values
			// null gives false, while null against FilterOn "Name" gives true.
			var first = filters [0];
			for (int i = 1; i < filters.Length; i++) {
				var other = filters [i];
				if ((first == null ? null : first.FilterOn) != (other == null ? null : other.FilterOn)
					|| (first == null ? null : first.FilterValue) != (other == null ? null : other.FilterValue))
					return true;
			}
			return false;
		}
	}
}
