// Stand-in of the iOS SDK: a web view's preferences; it keeps what is set.
using System;
using Foundation;

namespace WebKit
{
	public class WKPreferences : NSObject
	{
		public virtual nfloat MinimumFontSize { get; set; }
		public virtual bool TextInteractionEnabled { get; set; } = true;
	}
}
