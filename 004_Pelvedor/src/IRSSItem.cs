namespace Pelvedor
{
	/** One item of an RSS or Atom feed, as the feed lists show it. */
	interface IRSSItem
	{
		/** The title of the feed item */
		string Name { get; }

		/** The URL of the feed item's image. */
		string Image { get; }

		/** A description of the feed item. */
		string Description { get; }

		/** The URL for the feed item. */
		string Url { get; }

		/** The URL for the audio of the feed item. */
		string AudioUrl { get; }
	}
}
