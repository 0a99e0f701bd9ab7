/*
 * Reads one Atom entry into the fields an RSS item exposes, by walking the entry's direct child
 * elements once. Elements are matched by local name, so namespace prefixes do not matter; a later
 * element of the same kind overwrites an earlier one, and absent elements leave their field null.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Pelvedor
{
	/** Represents a complete RSS feed item element in Atom format */
	class AtomItem : IRSSItem
	{
		/** The title of the feed item */
		string name;

		/** The RSS image for the feed item. */
		string image;

		/** An RSS description for the feed item. */
		string description;

		/** The URL for the feed item. */
		string url;

		/** The URL for the audio for the feed item.*/
		string audiourl;

		/** Creates an `AtomItem` by deserializing Atom XML.
			@param item The `XElement` that contains the Atom representation of the object. */
		public AtomItem (XElement item)
		{
			// Only direct children are visited; text of nested elements is reached only through
			// Value, which joins it.
			foreach (var entry in item.Elements ())
			{
				var localName = entry.Name.LocalName;

				switch (localName)
				{
					case "title":
						{
							this.name = entry.Value;
							break;
						}

					case "id":
						{
							// The entry's id, not a link, is taken as its URL.
							this.url = entry.Value;
							break;
						}

					// Whichever of content, encoded or summary comes last becomes the description.
					case "content":
					case "encoded":
					case "summary":
						{
							this.description = entry.Value;
							break;
						}

					case "thumbnail":
					case "image":
						{
							this.image = entry.Value;
							break;
						}

					case "media":
						{
							this.image = entry.Value;
							break;
						}

					case "link":
						{
							// Only a link marked rel="enclosure" is used, and its href becomes the
							// audio URL; other links are ignored, and an enclosure without href
							// sets the audio URL to null.
							var attribute = entry.Attributes ().FirstOrDefault (candidate => candidate.Name.LocalName == "rel" && candidate.Value == "enclosure");

							if (attribute != null)
								this.audiourl = entry.Attribute ("href")?.Value;

							break;
						}
				}
			}
		}

		/** The title of the RSS item */
		public string Name { get { return this.name; } }

		/** The URL of the RSS image. */
		public string Image { get { return this.image; } }

		/** An RSS description for the RSS item. */
		public string Description { get { return this.description; } }

		/** The URL for the RSS item. */
		public string Url { get {
				return this.url; }}

		/** The URL for the audio for the RSS item.*/
		public string AudioUrl { get { return this.audiourl; }}
	}
}
