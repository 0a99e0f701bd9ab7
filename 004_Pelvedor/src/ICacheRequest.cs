using System.Net;

namespace Pelvedor
{
	/// <summary>
	/// One request for an item of a named cache: the item's id and the headers to fetch it with.
	/// </summary>
	internal interface ICacheRequest<TKey>
	{
		string CacheName { get; }

		TKey ID { get; }

		WebHeaderCollection WebHeaderCollection { get; }

		/// <summary>
		/// Where the item was stored once the request completed; null before then.
		/// </summary>
		string Result { get; }

		void Complete(string result);
	}
}
