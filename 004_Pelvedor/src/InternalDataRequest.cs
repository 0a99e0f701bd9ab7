using Foundation;
using Security;
using Consument.iOS;
using System;
using System.Net;
using System.Threading;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Net.Http;

namespace Pelvedor
{
	partial class InternalDataRequest : ICacheRequest<string>
	{
		string _url;
		private string _id;
		private string _fileName;
		private string _directoryName;
		private string _fallBackFileName;
		private ICacheRequest<string> _continueWith;
		private Dictionary<string,object> _arguments;
		private WebHeaderCollection _webHeaderCollection;
		private bool _saveEncrypted;
		private string _encryptionToken;
		private string _history;

		public void Mark(string action)
		{
		}

		public string History { get { return _history; } set { _history = value; } }
		public string ID { set { _id = value; } }

		public string URL { set { _url = value; } }
		
		public string OutputPath { set { _fileName = value; } }
		
		public string FallBackOutputPath { set { _fallBackFileName = value; } }
		
		public ICacheRequest<String> ContinueWith { set { _continueWith = value; } }
		
		public Dictionary<String, object> Arguments { set { _arguments = value; } }
		
		public WebHeaderCollection WebHeaderCollection { set { _webHeaderCollection = value; } }

		public bool SaveEncrypted { set { _saveEncrypted = value; } }
		public string EncryptionToken { set { _encryptionToken = value; } }

		public int RequestID { get; private set;}

		/// <summary>
		/// Assigning a result is ignored.
		/// </summary>
		public object Result { set {  } }

		public event EventHandler<CacheRequestCompletedEventArgs<string>> RequestCompleted;

		public event EventHandler<CacheRequestCompletedEventArgs<string>> RequestFailed;
		
		private Object tag;
		
		static int instances = 0;

		public void SetFileName(string fileName, string directory="")
		{
			_fileName = fileName;

			this._directoryName = directory;
		}

		public InternalDataRequest(string id, string url, string fileName, string directory="")
		{
			// Interlocked, so IDs stay unique across threads; the first request gets 1.
			RequestID = System.Threading.Interlocked.Increment(ref instances);

			this._id = id;

			_fileName = fileName;
			
			_directoryName = directory;

			this._url = url;
		}

		#region IRequest implementation

		/// <summary>
		/// Handlers are detached after firing, so each request completes at most once, and failure
		/// handlers are dropped as well.
		/// </summary>
		public void FireCompleted ()
		{
			this.Mark("firecompleted");

			EventHandler<CacheRequestCompletedEventArgs<string>> handler = RequestCompleted;

			if (handler != null) {
				handler (this, new CacheRequestCompletedEventArgs<string> (this));
				if (RequestCompleted != null) {
					foreach (var listener in RequestCompleted.GetInvocationList()) {
						RequestCompleted -= (EventHandler<CacheRequestCompletedEventArgs<String>>)listener;
					}
				}
			}

			if (RequestFailed != null) {
				foreach (var listener in RequestFailed.GetInvocationList()) {
					RequestFailed -= (EventHandler<CacheRequestCompletedEventArgs<String>>)listener;
				}
			}
		}

		public void FireFailed (Exception ex)
		{
			this.Mark("FireFailed");

			// Without failure listeners, the error goes to LocalRescue and completion handlers
			// stay attached.
			if (RequestFailed != null) {
				RequestFailed(this, new CacheRequestCompletedEventArgs<String>(this, ex));
				if(RequestCompleted != null){
					foreach(var listener in RequestCompleted.GetInvocationList()){
						RequestCompleted -= (EventHandler<CacheRequestCompletedEventArgs<String>>)listener;
					}
				}
				
				if(RequestFailed != null){
					foreach(var listener in RequestFailed.GetInvocationList()){
						RequestFailed -= (EventHandler<CacheRequestCompletedEventArgs<String>>)listener;
					}
				}
			}
			else {
				LocalRescue (new CacheRequestCompletedEventArgs<string> (this, ex));
			}
		}

		#endregion
	}
}
