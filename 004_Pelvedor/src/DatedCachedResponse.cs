using System;

namespace Pelvedor
{
	/// <summary>
	/// A cached item that knows when it was stored, so a download can ask the server whether it
	/// changed since then.
	/// </summary>
	internal class DatedCachedResponse
	{
		internal DatedCachedResponse(object content, DateTime cacheTimeStamp)
		{
			Content = content;
			CacheTimeStamp = cacheTimeStamp;
		}

		internal object Content { get; private set; }

		internal DateTime CacheTimeStamp { get; private set; }
	}
}
