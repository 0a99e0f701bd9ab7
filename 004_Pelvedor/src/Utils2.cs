/*
 * Extension methods that move a UIScrollView horizontally to a page, given as a whole or a
 * fractional page number, with optional animation.
 */
using UIKit;
using Foundation;
using CoreGraphics;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	static class Utils2
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void SetPageHorizontal (this UIScrollView scroll, int page, bool animated)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void SetPageHorizontalExact (this UIScrollView scroll, float page, bool animated)
		{
		}
	}
}
