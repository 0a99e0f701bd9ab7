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

		/// <summary>
		/// The address of the server; Start sets it.
		/// </summary>
		public string Url { get; set; }
		
		public void Start(string url)
		{
			Url = url;
			var service = client = new MobileWebService(url);
				
			// Status updates are logged and forwarded with their percentage.
			service.Progress += (int percentage, string status) => { 
				Log.Info("HTTP Request service status=" + status);
				if (Progress != null)
					Progress(percentage, status);
			};
			service.Transfer += HandleTransferProgress;
			// Widget definitions (the designer info) are asked for before the transfer is erased.
			service.GetDesignerInfoAsync();
			service.ExpectedWrite = 0;
			Log.Info("HTTP Request finished");
		}
		
		void HandleTransferProgress (int percentage)
		{
			if (Transfer != null)
				Transfer(percentage);
			// Once the transfer reaches 100 percent, all transfer subscribers are dropped, so later
			// transfers report nothing.
			if (percentage == 100) Transfer = null;
		}
	}
}
