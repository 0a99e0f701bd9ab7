using System.Collections.Generic;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The checkout of a detail page: whether its rows can go into the cart, and the fields that
	/// give a row's product.
	/// </summary>
	internal class ProductDetailController
	{
		internal const string CheckoutButtonName = "checkout.buttonAddToCart";

		readonly List<CMSListContent> cart = new List<CMSListContent>();

		internal bool IsEnabled { get; private set; }

		internal string ProductTitleField { get; set; }

		internal string ProductDescriptionField { get; set; }

		internal string ProductImageField { get; set; }

		internal string ProductPriceField { get; set; }

		internal void SetEnabled(bool enabled)
		{
			IsEnabled = enabled;
		}

		/// <summary>
		/// Puts the row's product in the cart, once.
		/// </summary>
		internal void AddToCart(CMSListContent row)
		{
			if (IsEnabled && !cart.Contains(row))
				cart.Add(row);
		}
	}
}
