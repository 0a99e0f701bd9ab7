using System;

namespace Pelvedor
{
	/// <summary>
	/// Why a data source's update failed, and the request that failed.
	/// </summary>
	internal class DataSourceUpdateFailedEventArgs : EventArgs
	{
		internal DataSourceUpdateFailedEventArgs (object exception, object request)
		{
			Exception = exception;
			Request = request;
		}

		internal object Exception { get; private set; }

		internal object Request { get; private set; }
	}
}
