using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A video playlist: its entries are playlists (videos) themselves.
	/// </summary>
	interface IPlayList
	{
		string Title { get; }

		string Description { get; }

		/// <summary>
		/// The url of the preview image.
		/// </summary>
		string Image { get; }

		List<IPlayList> PlayListItems { get; }

		/// <summary>
		/// Fills what the playlist does not know yet from the page of its url.
		/// </summary>
		void FillWithHtmlScraper ();
	}
}
