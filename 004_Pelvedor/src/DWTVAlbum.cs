namespace Pelvedor
{
	/// <summary>
	/// An album of a television programme's music.
	/// </summary>
	internal class DWTVAlbum : DWAlbum
	{
	}
}
