// Stand-in of the iOS SDK: the text attributes of a bar item's title, kept as their values.
using System;

namespace UIKit
{
	public class UITextAttributes
	{
		public UIFont Font { get; set; }
		public UIColor TextColor { get; set; }
		public UIColor TextShadowColor { get; set; }
	}
}
