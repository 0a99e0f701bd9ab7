using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Hands the rows a data connector's source loads to a list's callback, on the main thread,
	/// each time the source has loaded.
	/// </summary>
	internal class ListDownloader<TObject>
	{
		readonly NSObject mainThread;
		Action<IList<TObject>> callbackHandler;
		IDataSource source;

		internal ListDownloader(DataConnector<IDataSource> connector, NSObject mainThread)
		{
			Connector = connector;
			this.mainThread = mainThread;
		}

		internal DataConnector<IDataSource> Connector { get; private set; }

		/// <summary>
		/// Gets the rows of each load; setting it listens to the connector's source.
		/// </summary>
		internal Action<IList<TObject>> CallbackHandler {
			set {
				callbackHandler = value;
				Connector.InitializeDataSource();
				if (source != null)
					source.UpdateCompleted -= HandleUpdateCompleted;
				source = Connector.DataSource;
				if (source != null)
					source.UpdateCompleted += HandleUpdateCompleted;
			}
		}

		void HandleUpdateCompleted(object sender, EventArgs e)
		{
			var rows = (source.Result as IEnumerable<TObject> ?? Enumerable.Empty<TObject>()).ToList();
			var handler = callbackHandler;
			if (handler != null)
				mainThread.BeginInvokeOnMainThread(() => handler(rows));
		}
	}
}
