/*
 * Carries one download for the string cache: its id, URL, where to save the result, a fallback
 * path, a follow-on request, arguments, headers to send and encryption settings. As IResponse it
 * also receives the reply's headers and status. FireCompleted and FireFailed raise their event and
 * then detach all listeners of both events, so a subscriber hears one outcome at most. History
 * collects a comma-separated trace of the steps the request went through.
 */
using Foundation;
using System;
using System.Net;
using System.Threading;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Net.Http;

namespace Pelvedor
{
	partial class InternalDataRequest : ICacheRequest<string>, IResponse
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
			// An empty history becomes the action alone; otherwise the action is appended, so a
			// then b gives a,b.
			_history = string.IsNullOrEmpty(_history) ? action : _history + "," + action;
		}

		public string History { get { return _history; } set { _history = value; } }
		public string ID { get { return _id; } set { _id = value; } }

		public string URL { get { return _url; } set { _url = value; } }
		
		/// <summary>
		/// Joins directory and file name: img and a.png give img/a.png. The setter replaces only
		/// the file name, so the directory stays in front.
		/// </summary>
		public string OutputPath { get { return string.IsNullOrEmpty(_directoryName) ? _fileName : _directoryName + "/" + _fileName; } set { _fileName = value; } }
		
		public string FallBackOutputPath { get { return _fallBackFileName; } set { _fallBackFileName = value; } }
		
		public ICacheRequest<String> ContinueWith { get { return _continueWith; } set { _continueWith = value; } }
		
		public Dictionary<String, object> Arguments { get { return _arguments; } set { _arguments = value; } }
		
		public WebHeaderCollection WebHeaderCollection { get { return _webHeaderCollection; } set { _webHeaderCollection = value; } }

		public bool SaveEncrypted { get { return _saveEncrypted; } set { _saveEncrypted = value; } }
		public string EncryptionToken { get { return _encryptionToken; } set { _encryptionToken = value; } }

		/// <summary>
		/// Numbered from a counter shared by all instances, starting at 1 and incremented
		/// atomically.
		/// </summary>
		public int RequestID { get; private set;}

		/// <summary>
		/// Where the data came from once the request completed; null before then.
		/// </summary>
		public string Result { get; private set; }

		public string CacheName { get { return "InternalData"; } }

		public string Directory { get { return _directoryName; } }

		public string FileName { get { return _fileName; } }

		/// <summary>
		/// The response headers of the last download (Last-Modified, Status, ...).
		/// </summary>
		public Dictionary<string, object> Headers { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Set by the cache when a newer stored copy was kept instead of the download.
		/// </summary>
		public bool Cached { get; set; }

		/// <summary>
		/// Set by the cache when the reply's Status is 304 or 206 and a body was read.
		/// </summary>
		public bool AlwaysDownProccess { get; set; }

		/// <summary>
		/// The type of the data the request brings, for the cache that handles a redirect.
		/// </summary>
		public Type ContentSource { get; set; } = typeof(string);

		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

		/// <summary>
		/// Write-only; the arguments dictionary is created on the first write.
		/// </summary>
		public object this[string key]
		{
			set
			{
				if (_arguments == null)
					_arguments = new Dictionary<string, object>();
				_arguments[key] = value;
			}
		}

		internal static InternalDataRequest Create(string id, string url)
		{
			// No file name or directory, so OutputPath is null.
			return new InternalDataRequest(id, url, null);
		}

		public void Complete(string result)
		{
			Result = result;
		}

		/// <summary>
		/// A failure nobody listens for is only logged.
		/// </summary>
		void LocalRescue(CacheRequestCompletedEventArgs<string> e)
		{
			Debug.LogError(Services.MessageType.Service, "Request {0} ({1}) failed: {2}", _id, _url, e.Exception == null ? null : e.Exception.Message);
		}

		public event EventHandler<CacheRequestCompletedEventArgs<string>> RequestCompleted;

		public event EventHandler<CacheRequestCompletedEventArgs<string>> RequestFailed;
		
		private Object tag;
		
		static int instances = 0;

		/// <summary>
		/// Sets both parts of OutputPath; the directory defaults to none.
		/// </summary>
		public void SetFileName(string fileName, string directory="")
		{
			_fileName = fileName;

			this._directoryName = directory;
		}

		public InternalDataRequest(string id, string url, string fileName, string directory="")
		{
			RequestID = System.Threading.Interlocked.Increment(ref instances);

			this._id = id;

			_fileName = fileName;
			
			_directoryName = directory;

			this._url = url;
		}

		#region IRequest implementation

		/// <summary>
		/// Completion listeners are detached only after the completed handler has run; failure
		/// listeners are detached even when nobody listened for completion.
		/// </summary>
		public void FireCompleted ()
		{
			this.Mark("firecompleted");

			EventHandler<CacheRequestCompletedEventArgs<string>> handler = RequestCompleted;

			if (handler != null) {
				handler (this, new CacheRequestCompletedEventArgs<string> (this, null));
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

		/// <summary>
		/// When there are failure listeners, they are told and every listener of both events is
		/// detached. When there are none, the failure is only logged and the completion listeners
		/// stay.
		/// </summary>
		public void FireFailed (Exception ex)
		{
			this.Mark("FireFailed");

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
