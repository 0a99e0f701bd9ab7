using System;
using Pelvedor.IxvoVo;

namespace Pelvedor
{
	#pragma warning disable 67
	internal class PelvedorService : IPelvedorService
	{
		private MobileWebService client;

		public event ProgressCallback Progress;
		public event TransferProgressDelegate Transfer;
		
		public void Start(string url)
		{
			var service = client = new MobileWebService(new Uri(url));
				
			// Status updates are logged and forwarded with the "%" marker.
			service.Progress += (string status) => { 
				Log.Info("HTTP Request service status=" + status);
				if (Progress != null)
					Progress("%", status);
			};
			service.Transfer += HandleTransferProgress;
			// Widget definitions are read before the transfer is erased.
			Expression.ReadEntries(service.GetWidgetDefinitions());
			service.TransferErased();
			Log.Info("HTTP Request finished");
		}
		
		void HandleTransferProgress (int current, int total, int bps, bool reading)
		{
			if (Transfer != null)
				Transfer(current, total, bps, reading);
			// Once current reaches total, all transfer subscribers are dropped, so later transfers
			// report nothing.
			if (current == total) Transfer = null;
		}
	}
}
