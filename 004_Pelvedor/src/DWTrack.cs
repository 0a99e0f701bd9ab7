namespace Pelvedor
{
	/// <summary>
	/// One track of an album; the album sets its place in it when the track is added.
	/// </summary>
	internal class DWTrack
	{
		internal int index;
		internal DWAlbum album;

		internal int Index
		{
			get { return index; }
		}

		internal DWAlbum Album
		{
			get { return album; }
		}
	}
}
