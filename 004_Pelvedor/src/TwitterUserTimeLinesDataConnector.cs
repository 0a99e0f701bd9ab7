using System;
using Newtonsoft.Json;
using Foundation;
using UIKit;


namespace Pelvedor
{
	/// <summary>
	/// Registered under "Twitter" as connector 3, "multiple users". Preserve keeps the constructor
	/// from being stripped by the linker.
	/// </summary>
	[DataConnector("Twitter",3,"multiple users"), Preserve (AllMembers = true)]
	internal class TwitterUserTimeLinesDataConnector: DataConnector<ITwitterDataSource>
	{
		public TwitterUserTimeLinesDataConnector()
		{
		}

		/// <summary>
		/// The timelines of the item's users (User, comma-separated) merged, kept to the tweets
		/// with its first HashTags word when it has one.
		/// </summary>
		protected override ITwitterDataSource MakeDataSource (ApplicationItem properties)
		{
			var separators = new[] { ',' };
			return new TwitterDataUseUsersAsFilterManager ((properties ["User"] ?? "").Split (separators, StringSplitOptions.RemoveEmptyEntries),
				(properties ["HashTags"] ?? "").Split (separators, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
