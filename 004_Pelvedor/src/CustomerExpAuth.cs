namespace Pelvedor
{
	/// <summary>
	/// The level of an employee's entry for a customer (asks for the employee's authentication
	/// again, as the levels above 10000 do).
	/// </summary>
	internal static class CustomerExpAuth
	{
		internal const int AuthorizationLevelEmployeeEntry = 10000 + (int)Environment.AuthorizationLevel.Employee;
	}
}
