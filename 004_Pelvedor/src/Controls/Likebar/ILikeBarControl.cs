using CoreGraphics;

using UIKit;

namespace Pelvedor.Controls.Likebar
{
	/// <summary>
	/// A control of the like bar (like, comment, share): it works on a view given to it, is placed
	/// by the bar and updated with the content item shown.
	/// </summary>
	internal interface ILikeBarControl
	{
		UIView View { get; set; }

		UIView ExtraView { get; }

		bool IsThemeable { set; }

		CGPoint Location { set; }

		CGSize Size { set; }

		UIViewController ParentViewController { set; }

		ApplicationItem ApplicationItem { set; }

		void Layout(CGPoint location);

		void Update(CMSListContent item);
	}
}
