using System.Collections.Generic;
using Pelvedor;
using Pelvedor.Services;

namespace Environment.Endpoints
{
	/// <summary>
	/// A payment provider (PayPal, Stripe) asked to pay a cart: its configuration, the order's
	/// lines, totals and references. The payment service answers whether it was paid; a paid order
	/// empties the cart, and either way the screen says how it went.
	/// </summary>
	internal class PaymentProviderService
	{
		internal PaymentProviderService(Pelvedor.Environment.PaymentProvider kind)
		{
			Kind = kind;
		}

		internal Pelvedor.Environment.PaymentProvider Kind { get; private set; }
		internal ApplicationItemConfiguration Configuration { get; set; }
		internal ApplicationItem ApplicationItemInstance { get; } = new ApplicationItem();
		internal Pelvedor.Environment.Currency Currency { get; set; }
		internal string Description { get; set; }
		internal string Title { get; set; }
		internal decimal Discount { get; set; }
		internal List<CMSListContent> Paymethods { get; set; }
		internal double TotalCostPrice { get; set; }
		internal double TotalSalesPrice { get; set; }
		internal string AccountReference { get; set; }
		internal List<string> EmailReferences { get; set; }

		/// <summary>
		/// Whether the order was paid; false until the payment service says so.
		/// </summary>
		internal bool Paid { get; private set; }

		/// <summary>
		/// Asks the payment service for the order's sales total less the discount (returning to
		/// the address given); a paid order empties the cart. Tells the user the outcome.
		/// </summary>
		internal void Pay(string itemIdentifier, string returnUrl, HttpService httpService)
		{
			Paid = PaymentService.Pay(Kind.ToString(), itemIdentifier + "/" + AccountReference, TotalSalesPrice - (double)Discount, Currency.ToString());
			AlertHelper.ExecuteOnMainThreadAsync(() =>
			{
				if (Paid)
					Pelvedor.Widgets.CHOController.ClearCurrentCart();
				AlertHelper.HandleOkButtonPress(null, null, Title, Paid ? "Your order is paid." : "The payment was not completed: your order is not paid.", "OK");
			});
		}
	}
}
