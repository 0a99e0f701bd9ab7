using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The service's logo in a corner of an info bar.
	/// </summary>
	internal class BrandView : UIView
	{
		public BrandView ()
		{
			AddSubview (new UIImageView (UIImage.FromBundle (AMPath.Combine ("Images", "TwitterBrand.png"))));
		}
	}
}
