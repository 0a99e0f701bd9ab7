using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// A feed of the Tordalix backend: besides its items it holds groups of media (images in
	/// several widths and audio in several sizes) that an item's HTML names with
	/// tordalixmedia="Type|Id".
	/// </summary>
	internal class TordalixXMLDataSource
	{
		internal List<MediaGroup> AudioAndImageGroups { get; } = new List<MediaGroup>();

		internal class MediaGroup
		{
			internal string Type { get; set; }
			internal string Id { get; set; }
			internal List<MediaFile> Images { get; } = new List<MediaFile>();
			internal List<MediaFile> Audios { get; } = new List<MediaFile>();

			/// <summary>
			/// The image of the group closest to the width of the size; null when it has none.
			/// </summary>
			internal string GetBestMatch(CGSize size)
			{
				var best = Images.OrderBy(i => Math.Abs(i.Width - (double)size.Width)).FirstOrDefault();
				return best?.Src;
			}
		}

		internal class MediaFile
		{
			internal string Src { get; set; }
			internal int Width { get; set; }
			internal long Size { get; set; }
		}
	}
}
