using System;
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

		}

		internal override void DrawCell(ApplicationItem item, UITableViewCell cell, NSIndexPath indexPath)
		{
		}

		/// <summary>
		/// Opens the URL the item names in its Url property.
		/// </summary>
		internal override void DidSelectRow (ApplicationItem item, NSIndexPath indexPath)
		{
			UIApplication.SharedApplication.OpenUrl (new NSUrl (item["Url"]));
		}
	}
}
