namespace Pelvedor.IxvoVo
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
	[System.Web.Services.WebServiceBindingAttribute(Name="MobileWebServiceSoap", Namespace="http://tempuri.org/")]
	internal partial class MobileWebService : System.Web.Services.Protocols.SoapHttpClientProtocol
	{
		internal event ProgressCallback Progress;

		internal event TransferProgressDelegate Transfer;

		internal int ExpectedWrite = 0;

		private CoffeeEncryption _crypto = null;

		private string DumpLocationField = null;


		private int callcounter;

		private const float SOAPBLOAT = 1.6f;

		private System.Threading.SendOrPostCallback PelvedorMethodOperationCompleted;

		private System.Threading.SendOrPostCallback GetDesignerInfoOperationCompleted;

		private System.Threading.SendOrPostCallback LoginOperationCompleted;

		internal void Enable(Uri uri) 
		{
			System.Diagnostics.Debug.WriteLine("Enabling Encryption Support for " + this.Url.ToString());
			if (_crypto != null)
				return;
			string host = uri.Host;
			_crypto = new CoffeeEncryption(host);
			_crypto.Initalize();
			System.Diagnostics.Debug.WriteLine("Assepting Remote Certificate for " + host);
			ServicePointManager.ServerCertificateValidationCallback = _crypto.validateServerCertificate;
		}

		internal string DumpLocation {
			set 
			{
				DumpLocationField = value; this._crypto.DumpPath = DumpLocationField;
			}
		}

	    internal void FireProgress(int perc, string msg)
	    {
	        ProgressCallback handler = Progress;
	        if (handler != null)
	        {
	            handler(perc, msg);
	        }
	    }
	
		public MobileWebService() 
		{
            string url = LaunchHelper.MobileServiceUrl;
			this.Url = url;
			if ((this.IsLocalFileSystemWebService(url) == true)) 
			{
				this.UseDefaultCredentials = true;
			}
			this.Enable (new Uri(url));
		}
		
		public MobileWebService(string url) 
		{
			this.Url = url;
			if ((this.IsLocalFileSystemWebService(url) == true)) 
			{
				this.UseDefaultCredentials = true;
			}
			this.Enable (new Uri(url));
		}

		private bool IsLocalFileSystemWebService(string url) 
		{
			if (((url == null) || ((object)(url) == (object)string.Empty))) 
			{
				return false;
			}
			System.Uri wsUri = new System.Uri(url);
			if (((wsUri.Port >= 1024) && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) 
			{
				return true;
			}
			return false;
		}
	
		public event PelvedorMethodCompletedEventHandler PelvedorMethodCompleted;
		
		public event GetDesignerInfoCompletedEventHandler GetDesignerInfoCompleted;
		
		public event LoginCompletedEventHandler LoginCompleted;
		
		public void PelvedorMethodAsync(byte[] dataIn) 
	    {
	        this.PelvedorMethodAsync(dataIn, null);
	    }
		
	    public void PelvedorMethodAsync(Byte[] dataIn, object userState) 
	    {
	        if ((this.PelvedorMethodOperationCompleted == null)) 
			{
	            this.PelvedorMethodOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPelvedorMethodCompleted);
	        }
	        this.InvokeAsync("PelvedorMethod", new object[] {
	                    dataIn}, this.PelvedorMethodOperationCompleted, userState);
	    }

		private void OnPelvedorMethodCompleted(object arg) 
		{
		}

		internal class MonitoredWebRequest : HttpWebRequest
		{
			private static int Counter;

			private int[] timestamp;

			private int[] datasize;

			private MobileWebService service;

			private int position;

			public MobileWebService Service { 
				set 
				{
					service = value; service.ExpectedWrite = (int)this.ContentLength;
				}
			}

			internal int ExpectedWrite { 
				set 
				{
					this.service.ExpectedWrite = value;
				}
			}

			static MonitoredWebRequest()
			{
				MonitoredWebRequest.Counter = 0;
			}

			protected MonitoredWebRequest(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
			{
			}
		}

		public void GetDesignerInfoAsync() 
		{
			this.GetDesignerInfoAsync(null);
		}
		
		public void GetDesignerInfoAsync(object userState) 
		{
			if ((this.GetDesignerInfoOperationCompleted == null)) 
			{
				this.GetDesignerInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDesignerInfoCompleted);
			}
			this.InvokeAsync("GetDesignerInfo", new object[0], this.GetDesignerInfoOperationCompleted, userState);
		}
		
		private void OnGetDesignerInfoCompleted(object arg) 
		{
			if ((this.GetDesignerInfoCompleted != null)) 
			{
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.GetDesignerInfoCompleted(this, new GetDesignerInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		public void LoginAsync(string loginToken, string loginId, string deviceCode) 
		{
			this.LoginAsync(loginToken, loginId, deviceCode, null);
		}
		
		public void LoginAsync(string loginToken, string loginId, string deviceCode, object userState) 
		{
			if ((this.LoginOperationCompleted == null)) 
			{
				this.LoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoginCompleted);
			}
			this.InvokeAsync("Login", new object[] {
			        loginToken,
			        loginId,
			        deviceCode}, this.LoginOperationCompleted, userState);
		}
		
		private void OnLoginCompleted(object arg) 
		{
		}

		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetDesignerInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public System.Data.DataSet GetDesignerInfo() 
		{
			object[] results = this.Invoke("GetDesignerInfo", new object[0]);
			return ((System.Data.DataSet)(results[0]));
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
	public class KeyValuePairOfStringObject
	{
	}
}
