namespace Pelvedor
{
	/// <summary>
	/// The names of the bundle's images that the photo screens show.
	/// </summary>
	internal static class DWConstants
	{
		internal const string PhotoList_Detail_Up = "PhotoList/detail_up.png";
		internal const string PhotoList_Detail_Down = "PhotoList/detail_down.png";
		internal const string PhotoList_Detail_Shadow = "PhotoList/detail_shadow.png";
	}
}
