using System;

namespace Pelvedor
{
	/// <summary>
	/// Where the likes of a fetch go: the likes found, or the error that stopped the fetch.
	/// </summary>
	internal class TryFetchLikeResult
	{
		internal Action<InstagramLikeData[]> OnResult { get; private set; }

		internal Action<Exception> OnError { get; private set; }

		public TryFetchLikeResult(Action<InstagramLikeData[]> onResult, Action<Exception> onError)
		{
			OnResult = onResult;
			OnError = onError;
		}
	}
}
