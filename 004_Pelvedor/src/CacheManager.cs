namespace Pelvedor
{
	/// <summary>
	/// The app's one queue of cache requests.
	/// </summary>
	internal static class CacheManager
	{
		static readonly CacheRequestQueue requests = new CacheRequestQueue();

		internal static CacheRequestQueue Requests
		{
			get { return requests; }
		}
	}
}
