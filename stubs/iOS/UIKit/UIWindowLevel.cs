// Stand-in of the iOS SDK: the levels a window lies at (a higher one over a lower).
using System;

namespace UIKit
{
	public static class UIWindowLevel
	{
		public static readonly nfloat Normal = 0;
	}
}
