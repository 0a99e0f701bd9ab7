namespace Pelvedor
{
	/// <summary>
	/// A Salesforce record as the query gives it: its id and the type of object it is.
	/// </summary>
	class SFObject
	{
		internal string Id { get; set; }

		internal string Type { get; set; }
	}
}
