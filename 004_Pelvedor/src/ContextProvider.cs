using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A named context (e.g. "global") and the feeds of content rows it keeps while the app runs,
	/// by name (e.g. "ShoppingCart").
	/// </summary>
	internal class ContextProvider
	{
		static readonly Dictionary<string, ContextProvider> instances = new Dictionary<string, ContextProvider>();
		readonly Dictionary<string, List<CMSListContent>> feeds = new Dictionary<string, List<CMSListContent>>();

		internal static ContextProvider Instance(string name)
		{
			lock (instances)
			{
				ContextProvider instance;
				if (!instances.TryGetValue(name, out instance))
					instances[name] = instance = new ContextProvider();
				return instance;
			}
		}

		/// <summary>
		/// The feed of the name; an empty one the first time.
		/// </summary>
		internal List<CMSListContent> GetFeed(string name)
		{
			lock (feeds)
			{
				List<CMSListContent> feed;
				if (!feeds.TryGetValue(name, out feed))
					feeds[name] = feed = new List<CMSListContent>();
				return feed;
			}
		}
	}
}
