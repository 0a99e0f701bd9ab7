// Stand-in of the iOS SDK: an image, known by its name and size; no pixels.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIImage : NSObject
	{
		public UIImage () { }
		public UIImage (CGSize size) { Size = size; }

		public virtual CGSize Size { get; protected set; }
		public string Name { get; protected set; }

		public virtual void Draw (CGRect rect) { }
	}
}
