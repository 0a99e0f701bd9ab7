// Stand-in of the iOS SDK: the document interaction controller. It keeps the document's URL; its
// options menu has no app to open the document in here, so it shows nothing and reports no menu.
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIDocumentInteractionController : NSObject
	{
		public static UIDocumentInteractionController FromUrl (NSUrl url) => new UIDocumentInteractionController { Url = url };

		public virtual NSUrl Url { get; set; }

		public virtual bool PresentOptionsMenu (CGRect rect, UIView inView, bool animated) => false;
	}
}
