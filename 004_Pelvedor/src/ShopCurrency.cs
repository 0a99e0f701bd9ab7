namespace Pelvedor
{
	/// <summary>
	/// The currency the shop shows its prices in (its code, e.g. EUR).
	/// </summary>
	internal class ShopCurrency
	{
		internal string CurrencyShopId { get; set; }
	}
}
