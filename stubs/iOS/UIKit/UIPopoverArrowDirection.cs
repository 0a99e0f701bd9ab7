// Stand-in of the iOS SDK: the directions a popover's arrow may point.
using System;

namespace UIKit
{
	[Flags]
	public enum UIPopoverArrowDirection : ulong
	{
		Up = 1,
		Down = 2,
		Left = 4,
		Right = 8,
		Any = 15
	}
}
