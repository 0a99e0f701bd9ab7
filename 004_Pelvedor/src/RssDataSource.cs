namespace Pelvedor
{
	/// <summary>
	/// The data source of a feed; DataContent is the feed's content as read.
	/// </summary>
	internal class RssDataSource
	{
		internal object DataContent { get; set; }
	}
}
