// Stand-in of the app store's billing backend: every purchase answers unpaid, unless a run or test
// names the purchases paid through the stand-in's own call.
using System;

namespace Pelvedor
{
	/// <summary>
	/// Stand-in of the billing backend, which is not part of this build: every purchase answers
	/// unpaid, so the features a purchase unlocks stay locked; SetPaid(true) makes every purchase
	/// answer paid, as a device whose purchases went through.
	/// </summary>
	public static class BillingService
	{
		static volatile bool paid;

		/// <summary>
		/// Whether the purchase made for the given item has been paid.
		/// </summary>
		public static bool IsPaid(Guid purchaseItemId)
		{
			return paid;
		}

		/// <summary>
		/// Makes every purchase answer paid (true) or unpaid (false, as at the start).
		/// </summary>
		public static void SetPaid(bool value)
		{
			paid = value;
		}
	}
}
