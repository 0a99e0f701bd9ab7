// Stand-in of ZXing.Net.Mobile: the barcode writer that renders ZXing.Net's encoded matrix as a UIImage of the
// matrix's size; nothing is drawn (the image keeps the text it encodes as its name).
using UIKit;
using CoreGraphics;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
	public class BarcodeWriter : BarcodeWriter<UIImage>
	{
		public BarcodeWriter ()
		{
			Renderer = new BitmapRenderer ();
		}
	}

	public class BitmapRenderer : IBarcodeRenderer<UIImage>
	{
		public UIImage Render (BitMatrix matrix, BarcodeFormat format, string content) => Render (matrix, format, content, null);

		public UIImage Render (BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options) =>
			new CodeImage (new CGSize (matrix.Width, matrix.Height), content);

		class CodeImage : UIImage
		{
			public CodeImage (CGSize size, string content) : base (size) { Name = content; }
		}
	}
}
