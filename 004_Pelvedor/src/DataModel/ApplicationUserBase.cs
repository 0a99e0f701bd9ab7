namespace Pelvedor.DataModel
{
	/// <summary>
	/// The roles users of the kind have.
	/// </summary>
	internal static class ApplicationUserBase<T>
	{
		internal const string CustomerRole = "CUSTOMER";
		internal const string EmployeeRole = "EMPLOYEE";
	}
}
