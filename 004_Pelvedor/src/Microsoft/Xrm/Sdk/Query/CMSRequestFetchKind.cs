namespace Microsoft.Xrm.Sdk.Query
{
	/// <summary>
	/// What a CMS request fetches: the records, or only their attributes (the columns).
	/// </summary>
	enum CMSRequestFetchKind
	{
		FetchAll,
		FetchAttributesOnly
	}
}
