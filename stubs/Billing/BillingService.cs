// Stand-in of the app store's billing backend: every purchase answers unpaid.
using System;

namespace Pelvedor
{
	/// <summary>
	/// Stand-in of the billing backend, which is not part of this build: every purchase answers
	/// unpaid, so the features a purchase unlocks stay locked.
	/// </summary>
	public static class BillingService
	{
		/// <summary>
		/// Whether the purchase made for the given item has been paid.
		/// </summary>
		public static bool IsPaid(Guid purchaseItemId)
		{
			return false;
		}
	}
}
