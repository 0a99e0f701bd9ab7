using Newtonsoft.Json;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// This connector is offered as the Vimeo option of VideoNew.
	/// </summary>
	[DataConnector ("VideoNew", 2, "Vimeo"), Preserve (AllMembers = true)]
	internal  class VimeoDataConnector : DataConnector<IDataSource>
	{
		private static readonly UrlCache<string, string> cache;

		readonly string API_KEY;
		readonly string API_URL;

		public VimeoDataConnector ()
		{
		}

		static VimeoDataConnector ()
    {
		}

		private enum ResultType
		{
			User,
			Channel
		}
	}
}
