namespace Pelvedor.DataModel
{
	/// <summary>
	/// A customer's standing in the loyalty programme.
	/// </summary>
	internal class CustomerInfo
	{
		internal int TotalPoints { get; set; }
	}
}
