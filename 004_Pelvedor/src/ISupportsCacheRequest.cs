namespace Pelvedor
{
	/// <summary>
	/// A data source that loads its data through a cache request.
	/// </summary>
	internal interface ISupportsCacheRequest<TKey>
	{
		ICacheRequest<TKey> CacheRequest { set; }
	}
}
