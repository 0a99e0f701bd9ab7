using System;
using System.Collections.Generic;

namespace Pelvedor.Services
{
	/// <summary>
	/// The device's content cache and the keys (a location's, a user's) its entries depend on.
	/// </summary>
	internal interface IPelvedorContentService
	{
		/// <summary>
		/// The cached entries of the location that concern the user.
		/// </summary>
		IEnumerable<CMSListContent> CheckCacheExistenceForUserLocation(Guid locationId, Guid userId);

		/// <summary>
		/// The key's entries no longer follow the cache's updates.
		/// </summary>
		void RemoveKeysFromCacheDependency(string key);

		/// <summary>
		/// The key's entries follow the cache's updates (of every location when asked).
		/// </summary>
		void RegisterKeysForCacheDependency(string key, bool allLocations = false);
	}
}
