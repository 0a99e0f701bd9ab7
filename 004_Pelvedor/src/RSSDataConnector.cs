/*
 * Registers an RSS data connector whose source for an item is a web-call source named RSS, with
 * file name RSS_<id>.xml, e.g. RSS_42.xml.
 */
using System;
using Foundation;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	[DataConnectorAttribute("RSS")]
	[DataConnectorAttribute("RSS", 1)]
	class RssDataConnector : DataConnector<IDataSource>
	{
		internal static UrlCache<string, string> cache;

		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new WebcallDataSource(() => "RSS", "RSS", "RSS_" + properties.Id + ".xml");
		}
	}
}
