using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using UIKit;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
	[WidgetAttribute("Link2")]
	internal class UrlsViewcontroller : BaseList<ApplicationItem, DWTableViewCell>
	{
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// The links are the page's own items, in their order.
			DataSource = ApplicationItem == null || ApplicationItem.Children == null ? new List<ApplicationItem> () : ApplicationItem.Children.OrderBy (i => i.Order).ToList ();
			BindData ();
		}

		internal override void DrawCell(ApplicationItem item, UITableViewCell cell, NSIndexPath indexPath)
		{
			cell.TextLabel.Text = item.Caption;
		}

		/// <summary>
		/// Opens the URL the item names in its Url property; an item without one opens its own page.
		/// </summary>
		internal override void DidSelectRow (ApplicationItem item, NSIndexPath indexPath)
		{
			if (string.IsNullOrEmpty (item["Url"])) {
				base.DidSelectRow (item, indexPath);
				return;
			}
			UIApplication.SharedApplication.OpenUrl (new NSUrl (item["Url"]));
		}
	}
}
