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
			service.GetDesignerInfoCompleted += HandleDesignerInfo;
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

		void HandleDesignerInfo(object sender, GetDesignerInfoCompletedEventArgs e)
		{
			if (e.Error != null || e.Cancelled)
			{
				Log.LogError("GetDesignerInfo", e.Error);
				return;
			}
			DesignerInfo = e.Result;
			if (DesignerInfoReceived != null)
				DesignerInfoReceived(this, EventArgs.Empty);
		}

		/// <summary>
		/// The designer info the server answered with last; null until it has answered.
		/// </summary>
		public System.Data.DataSet DesignerInfo { get; private set; }

		/// <summary>
		/// Occurs when the server has answered with the designer info (DesignerInfo).
		/// </summary>
		public event EventHandler DesignerInfoReceived;
	}
}
