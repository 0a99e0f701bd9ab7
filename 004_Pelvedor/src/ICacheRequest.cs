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

		/// <summary>
		/// Where the item is downloaded from.
		/// </summary>
		string URL { get; }

		/// <summary>
		/// The file the item is kept in, relative to its cache's folder: Directory/FileName, also
		/// given as one OutputPath; FallBackOutputPath is used when the data could not be converted.
		/// </summary>
		string Directory { get; }

		string FileName { get; }

		string OutputPath { get; }

		string FallBackOutputPath { get; }

		/// <summary>
		/// A request to run once this one has its data; null when nothing follows.
		/// </summary>
		ICacheRequest<TKey> ContinueWith { get; }

		System.Collections.Generic.Dictionary<string, object> Arguments { get; }

		bool SaveEncrypted { get; set; }

		string EncryptionToken { get; }

		/// <summary>
		/// A trace of the stages the request went through, for the log.
		/// </summary>
		string History { get; set; }

		void FireCompleted();

		void FireFailed(System.Exception ex);
	}
}
