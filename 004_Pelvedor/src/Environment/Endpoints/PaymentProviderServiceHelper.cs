using System;
using System.Collections.Generic;

namespace Environment.Endpoints
{
	/// <summary>
	/// Finds the payment providers a definition names.
	/// </summary>
	internal static class PaymentProviderServiceHelper
	{
		/// <summary>
		/// The providers of the definition's name (PayPal, Stripe or Manual, any case); none for
		/// another name.
		/// </summary>
		internal static List<PaymentProviderService> FindProviders(Dictionary<string, string> attributes)
		{
			var providers = new List<PaymentProviderService>();
			string name;
			Pelvedor.Environment.PaymentProvider kind;
			if (attributes.TryGetValue("name", out name) && Enum.TryParse(name, true, out kind))
				providers.Add(new PaymentProviderService(kind));
			return providers;
		}
	}
}
