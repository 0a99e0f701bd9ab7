// Stand-in of the iOS SDK: edge insets.
using System;

namespace UIKit
{
	public struct UIEdgeInsets
	{
		public nfloat Top, Left, Bottom, Right;

		public UIEdgeInsets (nfloat top, nfloat left, nfloat bottom, nfloat right) { Top = top; Left = left; Bottom = bottom; Right = right; }

		public static readonly UIEdgeInsets Zero;
	}
}
