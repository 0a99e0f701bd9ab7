namespace Pelvedor
{
	/// <summary>
	/// The answer of a Salesforce query: its body, the records.
	/// </summary>
	class SFQueryResponse
	{
		internal SFQueryResult Body { get; set; }
	}
}
