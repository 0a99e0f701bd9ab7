using System;

namespace Pelvedor
{
	/// <summary>
	/// Where the comments of a fetch go: the comments found, or the error that stopped the fetch.
	/// </summary>
	internal class TryFetchCommentsResult
	{
		internal Action<Caption[]> OnResult { get; private set; }

		internal Action<Exception> OnError { get; private set; }

		public TryFetchCommentsResult(Action<Caption[]> onResult, Action<Exception> onError)
		{
			OnResult = onResult;
			OnError = onError;
		}
	}
}
