// Stand-in of the iOS SDK: the controller of a custom input view; no keyboard extension runs here.
using System;

namespace UIKit
{
	public class UIInputViewController : UIViewController
	{
	}
}
