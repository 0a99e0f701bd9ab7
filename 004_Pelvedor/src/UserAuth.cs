namespace Pelvedor
{
	/// <summary>
	/// A customer's authorization levels: the entry level and the level from which the customer
	/// opted in.
	/// </summary>
	internal static class UserAuth
	{
		internal const int AuthorizationLevelCustomerEntry = (int)Environment.AuthorizationLevel.Customer;

		internal const int UserOptinEnabled = (int)Environment.AuthorizationLevel.Customer + 1;
	}
}
