namespace Pelvedor
{
	/// <summary>
	/// Turns the downloaded bytes of a request into the cached item.
	/// </summary>
	internal delegate TData DynamicConvertorDelegate<TKey, TData>(ICacheRequest<TKey> request, byte[] buffer);
}
