// Stand-in of the iOS SDK: a bitmap image known by its pixel size; no pixels.
using System;

namespace CoreGraphics
{
	public class CGImage : IDisposable
	{
		public CGImage (nint width, nint height) { Width = width; Height = height; }

		public nint Width { get; }
		public nint Height { get; }

		public void Dispose () { }

		/// <summary>The name of the image the bitmap was taken from, for the host's screen.</summary>
		internal string Name { get; set; }
	}
}
