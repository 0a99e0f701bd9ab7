using System;
using System.Linq;

using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Shared work for list cells.
	/// </summary>
	internal static class DWListCell
	{
		/// <summary>
		/// Loads the images of the item's children before the list of the given cell type shows
		/// them, so the first rows are drawn with their images.
		/// </summary>
		internal static void PreloadImageViews (ApplicationItem item, Type cellType)
		{
			if (item == null || item.Children == null)
				return;

			foreach (var child in item.Children.Where (c => !string.IsNullOrEmpty (c.Image)))
				UIImage.FromBundle (child.Image);
		}
	}
}
