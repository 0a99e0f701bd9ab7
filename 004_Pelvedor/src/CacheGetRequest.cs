using System;
using System.Collections.Generic;
using System.Net;

namespace Pelvedor
{
	/// <summary>
	/// A request to get an item of a cache in a given image size. Handlers are called once, when
	/// the request completes; a handler added after that is called at once.
	/// </summary>
	internal class CacheGetRequest<TKey> : ICacheRequest<TKey>
	{
		readonly object syncRoot = new object();
		readonly List<EventHandler<CacheResultEventArgs>> handlers = new List<EventHandler<CacheResultEventArgs>>();
		bool completed;

		internal CacheGetRequest(string cacheName, ImageRequestSize size, TKey id, WebHeaderCollection webHeaders)
		{
			CacheName = cacheName;
			Size = size;
			ID = id;
			WebHeaderCollection = webHeaders;
		}

		public string CacheName { get; private set; }

		internal ImageRequestSize Size { get; private set; }

		public TKey ID { get; private set; }

		public WebHeaderCollection WebHeaderCollection { get; private set; }

		public string Result { get; private set; }

		internal void Handle(EventHandler<CacheResultEventArgs> handler)
		{
			lock (syncRoot)
			{
				if (!completed)
				{
					handlers.Add(handler);
					return;
				}
			}
			handler(this, new CacheResultEventArgs(Result));
		}

		public void Complete(string result)
		{
			EventHandler<CacheResultEventArgs>[] toCall;
			lock (syncRoot)
			{
				if (completed)
					return;
				completed = true;
				Result = result;
				toCall = handlers.ToArray();
				handlers.Clear();
			}
			foreach (var handler in toCall)
				handler(this, new CacheResultEventArgs(result));
		}

		/// <summary>
		/// A get request is read from the queue's own folder: its id is the url, and it has no
		/// file, continuation or arguments of its own in a Cache.
		/// </summary>
		public string URL { get { return ID == null ? null : ID.ToString(); } }
		public string Directory { get { return null; } }
		public string FileName { get { return null; } }
		public string OutputPath { get { return null; } }
		public string FallBackOutputPath { get { return null; } }
		public ICacheRequest<TKey> ContinueWith { get { return null; } }
		public Dictionary<string, object> Arguments { get { return null; } }
		public bool SaveEncrypted { get; set; }
		public string EncryptionToken { get { return null; } }
		public string History { get; set; }

		public void FireCompleted()
		{
			Complete(Result);
		}

		/// <summary>
		/// A failed request completes without a result, so its handlers keep the default.
		/// </summary>
		public void FireFailed(Exception ex)
		{
			Debug.LogError(Services.MessageType.Service, "Cache request {0} failed: {1}", ID, ex == null ? null : ex.Message);
			Complete(null);
		}

		/// <summary>
		/// Requests of one cache for one id and size are the same request.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as CacheGetRequest<TKey>;
			return other != null && other.CacheName == CacheName && other.Size == Size && Equals(other.ID, ID);
		}

		public override int GetHashCode()
		{
			return (CacheName ?? string.Empty).GetHashCode() ^ Size.GetHashCode() ^ (ID == null ? 0 : ID.GetHashCode());
		}
	}
}
