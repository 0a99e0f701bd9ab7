namespace Pelvedor
{
	/// <summary>
	/// An album released as a long-playing record (Plaat).
	/// </summary>
	internal class DWLPAlbum : DWAlbum
	{
	}
}
