namespace Pelvedor
{
	/// <summary>
	/// The client that reports usage (likes, logs, location) to the Pelvedor usage server.
	/// </summary>
	internal interface IPelvedorUsageService
	{
		/// <summary>
		/// Posts the JSON to the usage server; onCompleted gets success, the response text and the HTTP response.
		/// </summary>
		void Post (string jsonString, System.Action<bool, string, object> onCompleted);

		/// <summary>
		/// The enterprise (app) the usage is recorded for.
		/// </summary>
		ApplicationInfo CurrentEnterprise { get; }

		/// <summary>
		/// Asks the server for the entity's records (or only their attributes) and waits for the
		/// answer; null when none comes.
		/// </summary>
		System.Data.DataSet ExecuteCMSRequestSync (string id, System.Collections.Generic.Dictionary<string, string> parameters, Microsoft.Xrm.Sdk.Query.CMSRequestFetchKind kind, string entityName, Microsoft.Xrm.Sdk.Query.PagingInfo paging, bool includeEmpty);

		/// <summary>
		/// The folder the service keeps its cache in.
		/// </summary>
		string GetCacheConnection ();
	}
}
