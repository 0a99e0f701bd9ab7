using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Tints laid over content: black at a part of full strength.
	/// </summary>
	internal static class ColorHelper
	{
		internal static UIColor Proportion25Tint
		{
			get { return UIColor.Black.ColorWithAlpha(0.25f); }
		}
	}
}
