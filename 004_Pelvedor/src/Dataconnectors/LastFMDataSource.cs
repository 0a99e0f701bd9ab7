using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Dataconnectors
{
	/// <summary>
	/// The events of a place (the subject) from Last.fm's geo.getEvents, as rows; the address is
	/// the setting PELVEDOR_LASTFM_URL (default Last.fm's own), the key the item's LastFMApiKey.
	/// </summary>
	class LastFMDataSource
	{
		internal static readonly Dictionary<string, LastFMModel> Instances = new Dictionary<string, LastFMModel>();

		readonly string subject;
		readonly ApplicationItem item;

		internal LastFMDataSource(string subject, ApplicationItem item)
		{
			this.subject = subject;
			this.item = item;
		}

		/// <summary>
		/// The key a row is known by (its event id).
		/// </summary>
		internal Func<object, string> Hasher { get; set; }

		/// <summary>
		/// The rows of the last answer (a CMSList); null before one.
		/// </summary>
		internal object Raw { get; private set; }

		static string BaseUrl
		{
			get { return System.Environment.GetEnvironmentVariable("PELVEDOR_LASTFM_URL") ?? "http://ws.audioscrobbler.com/2.0/"; }
		}

		/// <summary>
		/// Fetches the events on a worker thread; done gets the rows or the error. Returns the
		/// model the answer is kept in.
		/// </summary>
		internal LastFMModel RequestData(Func<object, Exception, bool> done)
		{
			var model = new LastFMModel(item.ResourceId, subject);
			Instances[model.ModelNotificationNameKey] = model;
			System.Threading.ThreadPool.QueueUserWorkItem(delegate {
				try {
					var url = BaseUrl + "?method=geo.getevents&format=json&location=" + Uri.EscapeDataString(subject ?? string.Empty) + "&api_key=" + Uri.EscapeDataString(item["LastFMApiKey"] ?? string.Empty);
					string text;
					using (var client = new WebClient())
						text = client.DownloadString(url);
					var list = new CMSList();
					var events = JObject.Parse(text)["events"]?["event"] as JArray;
					foreach (var entry in events ?? new JArray()) {
						var row = new FacebookModel.Event { id = (string)entry["id"], name = (string)entry["title"], start_time = (string)entry["startDate"], end_time = (string)entry["endDate"] ?? (string)entry["startDate"], description = (string)entry["description"] };
						row.Name = (string)entry["title"];
						row.Description = (string)entry["startDate"] + ", " + (string)entry["venue"]?["name"] + "\n" + (string)entry["description"];
						row.facebookeid = (string)entry["id"];
						row.location = (string)entry["venue"]?["name"];
						list.Add(row);
					}
					Raw = list;
					done(list, null);
				} catch (Exception ex) {
					done(null, ex);
				}
			});
			return model;
		}

		/// <summary>
		/// The item a model's events belong to.
		/// </summary>
		internal static Guid IdOf(LastFMModel model)
		{
			return model.ItemId;
		}
	}
}
