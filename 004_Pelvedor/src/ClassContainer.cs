using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The feeds of one class of content: each feed's order of rows, kept as text.
	/// </summary>
	internal class ClassContainer
	{
		readonly Dictionary<string, string> orderedFeeds = new Dictionary<string, string>();

		/// <summary>
		/// The order of the feed as text; null when the feed has none.
		/// </summary>
		internal string GetOrderedFeedAsString(string feed)
		{
			lock (orderedFeeds)
			{
				string data;
				return orderedFeeds.TryGetValue(feed, out data) ? data : null;
			}
		}

		/// <summary>
		/// Takes the order of the feed from the text GetOrderedFeedAsString gave.
		/// </summary>
		internal void LoadOrderedFeedFromString(string feed, string data)
		{
			lock (orderedFeeds)
			{
				orderedFeeds[feed] = data;
			}
		}
	}
}
