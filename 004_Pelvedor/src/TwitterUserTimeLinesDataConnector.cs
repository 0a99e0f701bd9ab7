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
	}
}
