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
	}
}
