using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// What a list shows in place of rows it has none of.
	/// </summary>
	internal class EmptyView : UIView
	{
		public EmptyView (CGRect frame) : base (frame)
		{
		}
	}
}
