// Stand-in of the payment services (PayPal, Stripe): every payment answers unpaid, unless a run or
// test names payments paid through the stand-in's own call.
using System;

namespace Pelvedor
{
	/// <summary>
	/// Stand-in of the payment services, which are not part of this build: a payment asked for
	/// answers unpaid, so no order is marked paid; SetPaid(true) makes payments answer paid.
	/// </summary>
	public static class PaymentService
	{
		static volatile bool paid;

		/// <summary>
		/// Asks the provider (e.g. PayPal) for the amount; whether it was paid.
		/// </summary>
		public static bool Pay(string provider, string reference, double amount, string currency)
		{
			return paid;
		}

		/// <summary>
		/// Makes every payment answer paid (true) or unpaid (false, as at the start).
		/// </summary>
		public static void SetPaid(bool value)
		{
			paid = value;
		}
	}
}
