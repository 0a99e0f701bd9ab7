namespace Pelvedor
{
	/// <summary>
	/// A product's price in one shop currency (its code, e.g. EUR).
	/// </summary>
	internal class PriceValue
	{
		internal string CurrencyShopId { get; set; }
		internal decimal Amount { get; set; }
	}
}
