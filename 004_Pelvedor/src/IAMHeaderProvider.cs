using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A container that shows a header view above the screen it hosts.
	/// </summary>
	internal interface IAMHeaderProvider
	{
		void SetTopImage (UIView view);
	}
}
