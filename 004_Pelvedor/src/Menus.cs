namespace Pelvedor
{
	/// <summary>
	/// The menus of the loyalty screens: the employee's and the customer's.
	/// </summary>
	internal enum Menus
	{
		Customer,
		Employee,
		StaticDetails
	}
}
