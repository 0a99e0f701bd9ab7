using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	class LookupFilterController : TabMenuHeader
	{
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
			f = item.GetDataSourceObject () as AMFilter;

			if (f == null)
				return;
			
			// Works on a copy, so edits stay apart from the original until PopController compares
			// the two.
			this.filter = new AMFilter { 
				FilterOn = f.FilterOn, 
				FilterValue = f.FilterValue, 
				Item = f.Item, 
				Appitem = f.Appitem, 
				ClaimType = f.ClaimType 
			};

			MakeClearButton ();
			MakeChildViews ();

			base.ViewDidLoad ();
		}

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
			button.SetTitle (Resource.GetString ("Clear"), UIControlState.Normal);
			button.AlignItemLeft ();
			button.TouchUpInside += (sender, e) => Clear (filter);
			button.SizeToFit ();

			layout.Above (button, new CGRect (0, 0, View.Frame.Width, button.Frame.Height));
		}

		void MakeChildViews ()
		{
			var button = new UIButton ();
			button.SetImage (UIImage.FromBundle ("Images/Close.png").ChangeColor (UIColor.White), UIControlState.Normal);
			button.SetImage (UIImage.FromBundle ("Images/Close.png").ChangeColor (UIColor.White), UIControlState.Selected);
			button.TouchUpInside += (s, e) => PopController ();

			layout.Above (new UIView[] { button }, new UIEdgeInsets (0, View.Frame.Width - 44, 0, 0));

			// The first 44 points are left for the close button row; the letters are stacked below
			// that.
			CGRect Rect = new CGRect (0, 44, View.Frame.Width, View.Frame.Height - 44);
			layout.VerticalOrder (Rect, SubViews.ToArray (), new DWMargin2 () { Top = 6, Bottom = 6, }, new DWMargin2 (0, 25, 0, 0));
		}

		void Clear (IAMFilter filter)
		{
			RemoveAllSubviews ();
			RemoveFromParentViewController ();

			Theme.RemoveValue ("Filter");
			Theme.RemoveValue ("Filter2");
			Theme.RemoveValue ("Filter3");
			Theme.RemoveValue ("Filter4");
			Theme.RemoveValue ("Filter5");

			#region Remove all the filters from the datasource
			var usher = item.GetAppItem<UsherDataSource> ();
			usher.DataContent = null;
			var custom = item.GetAppItem<CustomDataSource> ();
			custom.DataContent = PreviousValues;
			var rss = item.GetAppItem<RssDataSource> ();
			rss.DataContent = null;

			var jams = item.GetAppItem<JAMSDataSource> ();
			jams.lookupResult = null;
			jams.Theme.RemoveValue ("LookupUrl");

			var remote = item.GetAppItem<RemoteDataSource> ();
			remote.MCD = null;
			// MCD was set to null on the line before, so Url always ends up null.
			remote.Url = remote.MCD != null ? remote.MCD.JsonUrl : null;
			if (Widget != null)
				Widget.UpdateWidgetControllerTree (Widget.WidgetController);
			#endregion
			// Clears both fields together so that the filter counts as empty.
			this.filter.FilterOn = this.filter.FilterValue = null;

			// close throws when OnClose was never set. It is cleared afterwards so it cannot run
			// twice.
			close ();
			close = null;
		}

		void PopController ()
		{
			// Only when the filter has changed are the Usher items replaced and the new filter
			// attached; otherwise the modal is just closed.
			if (PassedValuesChanged (new IAMFilter[] { this.item.FindLastAppItem<IAMFilter> (v => v is IAMFilter), this.filter })) {
				this.item.Data.RemoveAppItems (a => a.Widget == "Usher");
				var app = this.item.Add (this.filter);
				Widget.WidgetController.Attach (app);
				this.PopToParentController ();
			} else {
				this.CloseModal ();
			}
		}

		void OnDismissFilter (object s, EventArgs e)
		{
			this.Theme.RemoveValue ("Filter");
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => {
				((DWWidgetViewController)this.ParentViewController).PopViewController ();
				this.Dismiss ();
			});
		}

		void DismissFilter ()
		{
			this.Theme.RemoveValue ("Filter");
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => {
				((DWWidgetViewController)this.ParentViewController).PopViewController ();
				this.Dismiss ();
			});
		}
	}
}
