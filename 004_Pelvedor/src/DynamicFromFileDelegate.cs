namespace Pelvedor
{
	/// <summary>
	/// Turns the bytes of a cached file into the item.
	/// </summary>
	internal delegate TData DynamicFromFileDelegate<TKey, TData>(ICacheRequest<TKey> request, byte[] buffer);
}
