using Foundation;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	[DataConnectorAttribute("RSS")]
	[DataConnectorAttribute("RSS", 1)]
	class RssDataConnector : DataConnector<IDataSource>
	{
		internal static UrlCache<string, string> cache;
	}
}
