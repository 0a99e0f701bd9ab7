using System;

namespace Pelvedor
{
	/// <summary>
	/// What a data source holds after an update: the single object, the list (null when the
	/// source makes none) and the request that brought the data.
	/// </summary>
	internal class DataSourceUpdateCompletedEventArgs : EventArgs
	{
		internal DataSourceUpdateCompletedEventArgs (object dataObject, object dataList, object request)
		{
			DataObject = dataObject;
			DataList = dataList;
			Request = request;
		}

		internal object DataObject { get; private set; }

		internal object DataList { get; private set; }

		internal object Request { get; private set; }
	}
}
