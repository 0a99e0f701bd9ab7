namespace Pelvedor
{
	/// <summary>
	/// The localization features a checkout unlocks.
	/// </summary>
	internal class CheckoutExchanger
	{
		readonly Checkout checkout;

		internal CheckoutExchanger(Checkout checkout)
		{
			this.checkout = checkout;
		}

		/// <summary>
		/// Geo based push notifications are part of the paid features.
		/// </summary>
		internal bool IsGeoBasedLocalization
		{
			get { return checkout.GiftCard != null && checkout["GeoBasedLocalization"] == "true"; }
		}
	}
}
