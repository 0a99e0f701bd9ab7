using System.Drawing.Imaging;
using System.IO;

using PelveDor.Caching;

namespace Pelvedor.SVG
{
	/// <summary>
	/// An icon of the app drawn from its SVG as a bitmap.
	/// </summary>
	class IconSnippet
	{
		ColorSettings settings;

		internal void SetSettings(ColorSettings settings)
		{
			this.settings = settings;
		}

		/// <summary>
		/// The icon as PNG data, Size pixels wide.
		/// </summary>
		internal byte[] Bitmap()
		{
			var document = Svg.SvgDocument.FromSvg<Svg.SvgDocument>(settings.Svg);
			using (var bitmap = document.Draw(settings.Size, 0))
			using (var stream = new MemoryStream())
			{
				bitmap.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}
	}
}
