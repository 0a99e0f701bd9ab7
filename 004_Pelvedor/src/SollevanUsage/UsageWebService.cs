/*
 * SOAP client for a usage web service whose address by default comes from the shared context's
 * ApplicationUsageUrl. GetContentUpdateAsync sends a byte array through the base class
 * InvokeAsync, with completion routed to a callback that is created once and reused. Progress
 * events and an expected write size are kept for the nested MonitoredWebRequest, which copies its
 * request length into the owning service.
 */
namespace Pelvedor.SollevanUsage
{
	#pragma warning disable 1591

	using System.Diagnostics;
	using System.Web.Services;
	using System.ComponentModel;
	using System.Xml.Serialization;
	using System;
	using System.Net;
	
	#pragma warning disable 1591
	
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="UsageWebServiceSoap", Namespace="http://tempuri.org/")]
	internal class UsageWebService : System.Web.Services.Protocols.SoapHttpClientProtocol
	{
		internal event ProgressCallback Progress;
	
		internal event TransferProgressDelegate Transfer;
	
		/// <summary>
		/// Set from a MonitoredWebRequest through its Service or ExpectedWrite setters.
		/// </summary>
		internal int ExpectedWrite = 0;
	
		private string DumpLocationField = null;
	
		private int callcounter;
	
		private const float SOAPBLOAT = 1.6f;
	
		private System.Threading.SendOrPostCallback GetContentUpdateOperationCompleted;
	
		internal string DumpLocation {
			set 
			{
				System.Diagnostics.Debug.WriteLine("Setting DumpLocation " + value); DumpLocationField = value;
			}
		}
	
	    internal void FireProgress(int perc, string msg)
	    {
	        // Copying the delegate to a local first means a handler removed after the null check
	        // cannot cause a null call.
	        ProgressCallback handler = Progress;
	        if (handler != null)
	        {
	            handler(perc, msg);
	        }
	    }
	
		public UsageWebService() : this(Services.ContextService.Context.ApplicationUsageUrl)
		{
		}
		
		public UsageWebService(string url) 
		{
			this.Url = url;
		}
	
		public event GetContentUpdateCompletedEventHandler GetContentUpdateCompleted;
		
		public void GetContentUpdateAsync(byte[] dataIn) 
	    {
	        this.GetContentUpdateAsync(dataIn, null);
	    }
		
	    public void GetContentUpdateAsync(Byte[] dataIn, object userState) 
	    {
	        // The callback is created on first use and reused for later calls.
	        if ((this.GetContentUpdateOperationCompleted == null)) 
			{
				this.GetContentUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetContentUpdateCompleted);
			}
	        this.InvokeAsync("GetContentUpdate", new object[] {
	                    dataIn}, this.GetContentUpdateOperationCompleted, userState);
	    }

		/// <summary>
		/// A request type tied back to its owning UsageWebService so the service can know how many
		/// bytes are expected.
		/// </summary>
		internal class MonitoredWebRequest : HttpWebRequest
		{
			private static int _last;

			private int Counter;

			private int[] timestamp;

			private int[] datasize;

			private UsageWebService service;

			private int position;

			public UsageWebService Service { 
				set 
				{
					// ContentLength is -1 while no length has been set, so ExpectedWrite becomes
					// -1 then; lengths above int.MaxValue lose high bits in the cast.
					service = value; service.ExpectedWrite = (int)this.ContentLength;
				}
			}

			internal int ExpectedWrite { 
				set 
				{
					// Requires Service to be assigned first, since it writes through the stored
					// service reference.
					service.ExpectedWrite = value;
				}
			}

			static MonitoredWebRequest()
			{
				_last = 0;
			}

			protected MonitoredWebRequest(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
			{
			}
		}

		private void OnGetContentUpdateCompleted(object arg) 
		{
		}
	}
}
