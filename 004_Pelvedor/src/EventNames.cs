namespace Pelvedor
{
	/// <summary>
	/// Names of the analytics events that the loyalty screens report.
	/// </summary>
	internal static class EventNames
	{
		internal const string RegisterConfirm = "RegisterConfirm";
		internal const string RegisterUser = "RegisterUser";
		internal const string ManageCustomerCards = "ManageCustomerCards";
		internal const string RegisterSuccess = "RegisterSuccess";
		internal const string RegisterFailed = "RegisterFailed";
		internal const string CheckoutDetails = "CheckoutDetails";
	}
}
