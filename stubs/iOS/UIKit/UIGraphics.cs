// Stand-in of the iOS SDK: the current drawing context, a plain CGContext. An image context keeps
// its size and scale; the image taken from it has that size (no pixels are drawn), and is the image
// last drawn in it (its name and data) when one was.
using System;
using System.Collections.Generic;
using CoreGraphics;

namespace UIKit
{
	public static class UIGraphics
	{
		class ImageContext
		{
			public CGSize Size;
			public nfloat Scale;
			public CGContext Context = new CGContext ();
			public UIImage Drawn;
		}

		static readonly Stack<ImageContext> imageContexts = new Stack<ImageContext> ();

		public static CGContext GetCurrentContext () => imageContexts.Count > 0 ? imageContexts.Peek ().Context : new CGContext ();

		public static void BeginImageContext (CGSize size) => BeginImageContextWithOptions (size, false, 1);

		public static void BeginImageContextWithOptions (CGSize size, bool opaque, nfloat scale) =>
			imageContexts.Push (new ImageContext { Size = size, Scale = scale == 0 ? UIScreen.MainScreen.Scale : scale });

		public static UIImage GetImageFromCurrentImageContext () =>
			imageContexts.Count > 0 ? (imageContexts.Peek ().Drawn ?? new UIImage (imageContexts.Peek ().Size)).Scale (imageContexts.Peek ().Size, imageContexts.Peek ().Scale) : null;

		internal static void DrawImage (UIImage image)
		{
			if (imageContexts.Count > 0)
				imageContexts.Peek ().Drawn = image;
		}

		public static void EndImageContext ()
		{
			if (imageContexts.Count > 0)
				imageContexts.Pop ();
		}
	}
}
