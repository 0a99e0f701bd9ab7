using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The backend's music albums (the albums of its Tracks table), a page at a time.
	/// </summary>
	internal class DWAlbumList
	{
		/// <summary>
		/// The id of the album list the shared music player keeps.
		/// </summary>
		internal const string ItemIdForMusicPlayer = "MusicPlayer";

		internal DWListBlock<DWAlbum> CurrentBlock { get; private set; } = new DWListBlock<DWAlbum> ();

		/// <summary>
		/// Loads the page of albums; for a parent album only the backend's album of its title.
		/// </summary>
		internal void Load (ListTargets target, ListPageParameters page)
		{
			var parent = target.Parent as DWAlbum;
			var block = new DWListBlock<DWAlbum> ();
			block.Items.AddRange (DWTrackList.Fetch (page).Where (a => parent == null || a.Title == parent.Title));
			CurrentBlock = block;
		}
	}
}
