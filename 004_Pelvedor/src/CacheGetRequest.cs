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
