using System;
using UIKit;
using Foundation;
using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Registered under "Twitter" as connector 2, "hash". Preserve keeps its members from being
	/// stripped by the linker.
	/// </summary>
	[DataConnector("Twitter",2,"hash"), Preserve (AllMembers = true)]
	internal class TwitterSearchResultDataConnector:DataConnector<ITwitterDataSource>
	{
		
		/// <summary>
		/// Static, so every instance of this connector shares one cache.
		/// </summary>
		internal static UrlCache<string, string> cache=new UrlCache<string, string>();
		
		public TwitterSearchResultDataConnector()
		{
		} 

		/// <summary>
		/// A search of the item's Hashtag (a #tag, @name, from:name or words).
		/// </summary>
		protected override ITwitterDataSource MakeDataSource (ApplicationItem properties)
		{
			return new TwitterDataHashtagManager (properties ["Hashtag"]);
		}
	}
}
