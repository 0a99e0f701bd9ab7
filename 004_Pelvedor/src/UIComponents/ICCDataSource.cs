namespace Pelvedor.UIComponents
{
	/// <summary>
	/// A data source that takes what a web service's connector kept from its last answer before
	/// the service is asked again.
	/// </summary>
	internal interface ICCDataSource
	{
		void ProcessCachedResponse(WebserviceDataConnector dataConnector);
	}
}
