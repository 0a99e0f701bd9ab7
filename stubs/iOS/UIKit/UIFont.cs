// Stand-in of the iOS SDK: a font, kept as its name and size.
using System;
using Foundation;

namespace UIKit
{
	public class UIFont : NSObject
	{
		protected UIFont (string name, nfloat size) { Name = name; PointSize = size; }

		public string Name { get; }
		public nfloat PointSize { get; }

		public static UIFont FromName (string name, nfloat size) => string.IsNullOrEmpty (name) ? null : new UIFont (name, size);
		public static UIFont SystemFontOfSize (nfloat size) => new UIFont (".SFUI-Regular", size);
		public static UIFont BoldSystemFontOfSize (nfloat size) => new UIFont (".SFUI-Bold", size);
		public UIFont WithSize (nfloat size) => new UIFont (Name, size);
	}
}
