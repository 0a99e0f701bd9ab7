using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The "Checkout" item of an application: the purchase of the app's paid features. Its gift
	/// card (the purchase) counts only once billing reports it paid.
	/// </summary>
	internal class Checkout : ApplicationItem
	{
		/// <summary>
		/// The paid purchase under this item; null while it is not paid.
		/// </summary>
		internal PurchaseGiftCard GiftCard
		{
			get
			{
				var purchase = Children?.OfType<PurchaseGiftCard>().FirstOrDefault();
				if (purchase == null || !BillingService.IsPaid(purchase.Id))
					return null;
				return purchase;
			}
		}

		/// <summary>
		/// Chat is part of the paid features.
		/// </summary>
		internal bool IsChatEnabled
		{
			get { return GiftCard != null && this["ChatEnabled"] == "true"; }
		}

		/// <summary>
		/// The settings of the paid localization features.
		/// </summary>
		internal CheckoutExchanger ExchangerImplementation
		{
			get { return new CheckoutExchanger(this); }
		}
	}
}
