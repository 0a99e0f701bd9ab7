using System.Collections.Generic;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Shares from a button (Parent): a tweet with the app's link, or a link on Facebook, through
	/// the device's share sheet.
	/// </summary>
	class ActivityFunctionWrapper
	{
		readonly List<NSObject> items = new List<NSObject>();

		internal UIView Parent { get; set; }

		/// <summary>
		/// A tap on the parent shares the text and the icon, with the app's link when given.
		/// </summary>
		internal void Tweet(string text, string icon)
		{
			items.Add(new NSString(text ?? string.Empty));
			var image = string.IsNullOrEmpty(icon) ? null : UIImage.FromBundle(icon);
			if (image != null)
				items.Add(image);
			var button = Parent as UIControl;
			if (button != null)
				button.TouchUpInside += (sender, e) => Share(items.ToArray());
		}

		/// <summary>
		/// The app's address in the store goes with what the parent shares.
		/// </summary>
		internal void AppStore(string url)
		{
			var link = string.IsNullOrEmpty(url) ? null : NSUrl.FromString(url);
			if (link != null)
				items.Add(link);
		}

		/// <summary>
		/// Shares the link now.
		/// </summary>
		internal void FaceBook(string url)
		{
			var link = string.IsNullOrEmpty(url) ? null : NSUrl.FromString(url);
			Share(link == null ? new NSObject[0] : new NSObject[] { link });
		}

		static void Share(NSObject[] activityItems)
		{
			UIHelper.Present(new UIActivityViewController(activityItems, null));
		}
	}
}
