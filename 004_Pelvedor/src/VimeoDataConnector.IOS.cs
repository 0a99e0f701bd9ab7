using System;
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

		/// <summary>
		/// The Vimeo videos come from the web call of the connector's name; each item keeps its own
		/// file.
		/// </summary>
		protected override IDataSource MakeDataSource (ApplicationItem properties)
		{
			return new WebcallDataSource (() => "VideoNew", "VideoNew", "VideoNew_" + properties.Id + ".xml");
		}

		private enum ResultType
		{
			User,
			Channel
		}
	}
}
