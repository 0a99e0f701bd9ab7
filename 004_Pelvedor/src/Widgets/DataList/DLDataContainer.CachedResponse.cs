using Pelvedor.Services;
using Pelvedor.UIComponents;

namespace Pelvedor.Widgets.DataList
{
	partial class DLDataContainer : ICCDataSource
	{
		/// <summary>
		/// The answer the connector kept from its last call goes into the device's store first, so
		/// the lists show it while the service is asked again.
		/// </summary>
		public void ProcessCachedResponse(WebserviceDataConnector dataConnector)
		{
			var kept = dataConnector.Kept;
			if (kept == null)
				return;
			using (var storageStack = StorageStack.ForWriting())
				storageStack.Context.ApplyDataset(kept, new ErrorMapping());
		}
	}
}
