/*
 * Builds the source for a user-timeline data connector: each MakeDataSource call creates a new
 * TwitterDataUserManager from the item's User value. The static cache is shared by every instance.
 */
using System;
using UIKit;
using Foundation;
using Newtonsoft.Json;


namespace Pelvedor
{
	[DataConnector("Twitter",1,"timeline"), Preserve (AllMembers = true)]
	internal class TwitterUserTimeLineDataConnector:DataConnector<TwitterDataUserManager>
	{
		
		internal static UrlCache<string, string> cache=new UrlCache<string, string>();
		
		public TwitterUserTimeLineDataConnector()
		{
		}

		/// <summary>
		/// The timeline of the item's User.
		/// </summary>
		protected override TwitterDataUserManager MakeDataSource (ApplicationItem properties)
		{
			return new TwitterDataUserManager (properties ["User"]);
		}
	}
}
