using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	partial class RssHelper
	{
		/// <summary>
		/// The last (largest) of the image addresses when images are shown, else none.
		/// </summary>
		static string GetBestImage(bool showImage, List<string> images)
		{
			if (!showImage)
				return string.Empty;
			return images.LastOrDefault(i => !string.IsNullOrEmpty(i)) ?? string.Empty;
		}
	}
}
