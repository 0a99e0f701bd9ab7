namespace Pelvedor
{
	/// <summary>
	/// An album released as a cassette (K7).
	/// </summary>
	internal class DWK7Album : DWAlbum
	{
	}
}
