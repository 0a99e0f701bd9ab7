using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Hands a row to the device's services: the share sheet with its title and link.
	/// </summary>
	class ServicesHandler
	{
		internal static ServicesHandler Instance { get; } = new ServicesHandler();

		internal void HandleServiceActivity(CMSListContent row)
		{
			if (row == null)
				return;
			var items = new System.Collections.Generic.List<NSObject> { new NSString(row.Title ?? string.Empty) };
			var link = string.IsNullOrEmpty(row.Url) ? null : NSUrl.FromString(row.Url);
			if (link != null)
				items.Add(link);
			UIHelper.Present(new UIActivityViewController(items.ToArray(), null));
		}
	}
}
