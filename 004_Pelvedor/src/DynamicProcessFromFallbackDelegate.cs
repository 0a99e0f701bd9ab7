namespace Pelvedor
{
	/// <summary>
	/// Finishes an item read from a file or fallback before it is handed out.
	/// </summary>
	internal delegate TData DynamicProcessFromFallbackDelegate<TKey, TData>(ICacheRequest<TKey> request, TData item);
}
