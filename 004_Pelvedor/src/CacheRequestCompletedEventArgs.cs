using System;

namespace Pelvedor
{
	internal class CacheRequestCompletedEventArgs<TKey> : EventArgs
	{
		public Exception Exception { get; private set; }
		internal ICacheRequest<TKey> Request { get; private set; }

		/// <summary>
		/// The data the request brought; null when it brought none.
		/// </summary>
		internal object Response { get; set; }

		/// <summary>
		/// Exception is null when the request completed without error.
		/// </summary>
		internal CacheRequestCompletedEventArgs(ICacheRequest<TKey> request, Exception ex)
		{
			Exception = ex;
			Request = request;
		}

		/// <summary>
		/// The response as the request's kind of value; the default when it brought none of that kind.
		/// </summary>
		internal TKey Value
		{
			get { return Response is TKey ? (TKey)Response : default(TKey); }
		}
	}
}
