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
		/// Opens only the first URL; an item with no URLs throws.
		/// </summary>
		internal override void DidSelectRow (ApplicationItem item, NSIndexPath indexPath)
		{
			ApplicationScenario.DefaultApplicationScenario.Startup (item.Urls[0], item.PassParameters);
		}
	}
}
