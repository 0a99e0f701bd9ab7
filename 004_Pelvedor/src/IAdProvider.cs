using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// An ad network as AdService drives it: the provider's banner is injected into hosts and cells.
	/// </summary>
	interface IAdProvider
	{
		UIView BannerView { get; }
	}
}
