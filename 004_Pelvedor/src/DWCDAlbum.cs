namespace Pelvedor
{
	/// <summary>
	/// An album released as a compact disc.
	/// </summary>
	internal class DWCDAlbum : DWAlbum
	{
	}
}
