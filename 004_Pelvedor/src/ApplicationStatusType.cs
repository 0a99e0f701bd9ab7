namespace Pelvedor
{
	/// <summary>
	/// Whom the app serves now: an employee at the counter or a customer (self check-in).
	/// </summary>
	internal enum ApplicationStatusType
	{
		Customer,
		Employee
	}
}
