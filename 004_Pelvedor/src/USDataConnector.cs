/*
 * Searches UStream's JSON API for channels or videos and turns the answers into data sources.
 * Search reads the developer key from the app's UStream extra controller, then either runs a
 * channel search that adds every channel's videos or starts a paged video search. LoadMore fetches
 * the next page of that last video search, using the query and page kept between calls. Every call
 * goes through Request, which shares one static cache across all instances.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Foundation;
using Newtonsoft.Json;

namespace Pelvedor
{    
	[DataConnector ("VideoNew", 4, "UStream")]
	[Preserve (AllMembers = true)]
	partial class USDataConnector : DataConnector<IDataSource>
	{
		internal string DevKey { get; set; }	
		string source;
		static readonly Cache<string, string> cache = new Cache<string, string> (10, 15 * 60);

		/// <summary>
		/// The cache key joins method, "#", query and each parameter as "&amp;key=value" in
		/// dictionary order; on a miss the URL is ApiUrl, method, "/", query, "?key=", the
		/// developer key, then the same parameters. For method "search/video", query "cats" and
		/// page 2 the key is "search/video#cats&amp;page=2" and the URL ends
		/// "search/video/cats?key=&lt;DevKey&gt;&amp;page=2".
		/// </summary>
		string Request(string method, string query, IDictionary<string, string> parameters)
		{
			var p = new List<string> ();

			foreach (var param in parameters)
				p.Add (string.Concat ("&", param.Key, "=", param.Value));

			var cacheKey = method + "#" + query + string.Concat (p);
			var data = cache [cacheKey];

			Console.WriteLine ("CACHE {0} for {1}", data == null ? "MISS" : "HIT", cacheKey);

			if (data == null) {
				var url = string.Concat (ApiUrl, method, "/", query, "?key=", this.DevKey, string.Concat (p));;

				Log.Debug (LogClass.Content, "Requesting ustream: " + method + "/" + query);
				using (var wc = new USOAuthRequest ())
					data = wc.GetData (url);

				cache [cacheKey] = data;

			}
			return data;
		}

		public override IEnumerable<IDataSource> Search (string query)
		{
			// A blank query returns null without any request.
			if (string.IsNullOrWhiteSpace (query))
				return null;

			// The key comes from the DevKey entry of the first extra controller of type "UStream";
			// when there is none, a key from an earlier search is kept.
			var keyvalue = from c in AppDelegate.CurrentApplication.ExtraControllers
						   where c.Type == "UStream"
						   select c.Data;

			var values = keyvalue.FirstOrDefault ();
			if (values != null) {
				var value = values.FirstOrDefault (x => x.Key == "DevKey");
				if (value != null) {
					this.DevKey = value.Value;
				}
			}
			if (this.DevKey == null) {
				Log.Error (LogClass.Content, "Missing UStream API key in appconfig.");
				return null;
			}

			// Only the first colon splits: "channel:news" searches channels for "news" and
			// "channel:a:b" for "a:b"; any other query, such as "news", starts a video search at
			// page 1.
			var parts = query.Split (new[]{':'}, 2);

			if ((parts.Length != 2) || (parts [0] != "channel"))
				return SearchQuery (query);

			query = parts[1];

			var data = Request ("search/channel", query, new Dictionary<string,string> ()); ;
			if (data == null) {
				Log.Error (LogClass.Content, "UStream failed to retrieve data!");
				return null;
			}

			var results = new List<IDataSource> ();
			var dic = new Dictionary<string, object> ();
			dic.FromJson (data);

			var channels = dic.GetObject<List<IDataSource>> ("results");
			if (channels == null) {
				Log.Error (LogClass.Content, "UStream got invalid JSON");
				return null;
			}
			results.AddRange (channels);      

			// ToList takes a snapshot because the loop adds videos to results; each entry's videos
			// are appended after all the channels. A failed or unreadable request for any entry
			// makes the whole search return null.
			foreach (var video in results.OfType<DataSource<IVideo>> ().ToList ())  {
				data = Request ("channel", video.value.ContentId + "/listAllVideos", new Dictionary<string,string> ());
				if (data == null) {
					Log.Error (LogClass.Content, "UStream failed to retrieve data!");
					return null;
				}

				var res = JsonConvert.DeserializeObject<USRootObject<USVideo>> (data, new JsonSerializerSettings () {
					NullValueHandling = NullValueHandling.Ignore
				});
				if (res == null) {
					Log.Error (LogClass.Content, "UStream got invalid JSON");
					return null;
				}
				results.AddRange (res.Data.Select (x => new DataSource<IVideo> (x)));
			}
			return results;
		}

		public override IEnumerable<IDataSource> LoadMore ()
		{
			return LoadMoreData ();     
		}

		/// <summary>
		/// The address of the UStream API; the setting PELVEDOR_USTREAM_URL points it elsewhere.
		/// </summary>
		static string ApiUrl {
			get { return System.Environment.GetEnvironmentVariable ("PELVEDOR_USTREAM_URL") ?? "http://api.ustream.tv/json/"; }
		}

		/// <summary>
		/// Registers USChannelConverter with JsonDictionaryExtensions once, before any connector
		/// runs.
		/// </summary>
		static USDataConnector ()
		{
			JsonDictionaryExtensions.Converters.Add (new USChannelConverter ());
		}

		/// <summary>
		/// The query and page of the running video search, shared by SearchQuery, LoadMoreData and
		/// SearchVideos.
		/// </summary>
		string lastQuery;
		int page;

		/// <summary>
		/// The first page of the videos that match the query.
		/// </summary>
		IEnumerable<IDataSource> SearchQuery (string query)
		{
			lastQuery = query;
			page = 1;
			return SearchVideos ();
		}

		/// <summary>
		/// The next page of the last video search; null before a search.
		/// </summary>
		IEnumerable<IDataSource> LoadMoreData ()
		{
			if (lastQuery == null)
				return null;
			// The page is raised before the request, so after a failed request the next call asks
			// for the page after it.
			page++;
			return SearchVideos ();
		}

		IEnumerable<IDataSource> SearchVideos ()
		{
			var data = Request ("search/video", lastQuery, new Dictionary<string, string> { { "page", page.ToString () } });
			if (data == null) {
				Log.Error (LogClass.Content, "UStream failed to retrieve data!");
				return null;
			}

			var dic = new Dictionary<string, object> ();
			dic.FromJson (data);

			var videos = dic.GetObject<List<IDataSource>> ("results");
			if (videos == null)
				Log.Error (LogClass.Content, "UStream got invalid JSON");
			// Null, after logging, when the answer has no usable "results".
			return videos;
		}

		/// <summary>
		/// The item's videos come from the web call of the connector's name; each item keeps its
		/// own file.
		/// </summary>
		protected override IDataSource MakeDataSource (ApplicationItem properties)
		{
			// Each item's file name carries its id: Id 42 gives "VideoNew_42.xml".
			return new WebcallDataSource (() => "VideoNew", "VideoNew", "VideoNew_" + properties.Id + ".xml");
		}
	}

	/// <summary>
	/// Wraps UStream answers whose list sits under "data", as a channel's video listing does.
	/// </summary>
	class USRootObject<T>
	{
		[JsonProperty ("data")]
		List<T> data;

		internal List<T> Data {
			get {
				return this.data;
			}
			set {
				this.data = value;
			}
		}
	}
}
