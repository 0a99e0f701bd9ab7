namespace Pelvedor.CSLA.DataModel
{
	/// <summary>
	/// The kinds of account a user of the loyalty card has.
	/// </summary>
	internal static class AccessMode
	{
		internal const string CUSTOMER = "CUSTOMER";
		internal const string EMPLOYEE = "EMPLOYEE";
		internal const string MANAGER = "MANAGER";
	}
}
