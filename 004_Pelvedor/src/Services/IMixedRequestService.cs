using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// Sends the data requests that mix cached and live data, kept in the service container.
	/// </summary>
	internal interface IMixedRequestService
	{
		TData GetResponse<TData>(NetworkRequest request);
	}
}
