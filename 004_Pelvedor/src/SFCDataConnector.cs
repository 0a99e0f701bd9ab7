using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// The Chatter news feed of the signed-in user, at the instance of the item's Salesforce
	/// provider, in the order of the screen's sort expression.
	/// </summary>
	[Preserve(AllMembers=true)]
	[DataConnector ("Salesforce Chatter", 0)]
	class SFCDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem, ISupportsServiceProvider
	{
		/// <summary>
		/// {0} is the instance base URL and {1} the sort expression ("Field Order").
		/// </summary>
		const string FeedUrl = "{0}/services/data/v24.0/chatter/feeds/news/me/feed-items?sort={1}";

		static readonly Cache<string, string> cache = new Cache<string, string>(5, 1000 * 60);

		SFServiceProvider salesforceServiceProvider;
		ApplicationItem tempItem;
		string activeAccessToken;

		internal GenericDataSource<List<SFCItem>, string, string> CurrentDataSource { get; private set; }

		public ApplicationItem ApplicationItem
		{
			set { tempItem = value; }
		}

		public ServiceProvider ServiceProvider
		{
			set { salesforceServiceProvider = value as SFServiceProvider; }
		}

		/// <summary>
		/// The token the feed is asked with (else the provider's); a new one drops what was loaded
		/// with the old, so the next load asks again.
		/// </summary>
		internal string ActiveAccessToken
		{
			get { return activeAccessToken; }
			set
			{
				activeAccessToken = value;
				cache.ClearMemoryCache();
				ResetDataSource();
			}
		}

		/// <summary>
		/// The order the feed is asked in; a new one drops what was loaded in the old.
		/// </summary>
		internal string SortExpression
		{
			get { return sortExpression; }
			set
			{
				if (sortExpression == value)
					return;
				sortExpression = value;
				ResetDataSource();
			}
		}
		string sortExpression;

		/// <summary>
		/// The feed's items, as the Chatter API gives them.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			var item = properties ?? tempItem;
			var configuration = item != null ? item.ModuleConfiguration as SFModuleConfiguration : null;
			var provider = salesforceServiceProvider ?? (configuration != null ? configuration.Connection.Provider : null) ?? new SFServiceProvider();
			var headers = new System.Net.WebHeaderCollection();
			headers[System.Net.HttpRequestHeader.Authorization] = "Bearer " + (ActiveAccessToken ?? provider.OAuthAccessToken);
			var url = string.Format(FeedUrl, provider.EndpointUrl, Uri.EscapeDataString(SortExpression ?? "LastModifiedDate Desc"));
			CurrentDataSource = new GenericDataSource<List<SFCItem>, string, string>(cache, new CacheGetRequest<string>("Salesforce", ImageRequestSize.Mobile, url, headers));
			CurrentDataSource.ParseHandler = data => {
				if (string.IsNullOrEmpty(data))
					return new List<SFCItem>();
				// Dates stay as the feed gives them (ISO 8601 text).
				var feed = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(data, new Newtonsoft.Json.JsonSerializerSettings { DateParseHandling = Newtonsoft.Json.DateParseHandling.None });
				var items = feed["items"];
				return items == null ? new List<SFCItem>() : items.ToObject<List<SFCItem>>();
			};
			return CurrentDataSource;
		}
	}
}
