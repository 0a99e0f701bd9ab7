namespace Pelvedor.Shop.Services
{
	/// <summary>
	/// The portal's shop calls.
	/// </summary>
	internal interface IShopApi
	{
		/// <summary>
		/// The registered users of the app as CSV, highest value first.
		/// </summary>
		ShopApiResult ExportRegisteredUsers(string userToken);
	}
}
