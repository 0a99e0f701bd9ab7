using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;
using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// The push messages the device received, kept on it (a JSON file in the cache), newest first:
	/// each its alert, the content it names and when it came.
	/// </summary>
	static class PushMessages
	{
		static string FilePath
		{
			get { return Path.Combine(Services.ContextService.Context.CacheLocation, "PushMessages.json"); }
		}

		static List<Dictionary<string, string>> Read()
		{
			return File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(File.ReadAllText(FilePath)) : new List<Dictionary<string, string>>();
		}

		/// <summary>
		/// Keeps the message of the push payload (its data: alert and contentId); a payload
		/// without an alert is no message.
		/// </summary>
		internal static void Add(NSDictionary payload)
		{
			var data = payload.ToStandardDictionary();
			object inner;
			if (data.TryGetValue(Platform.Pushy.PushyNativePlugin.DataPayloadKey, out inner) && inner is Dictionary<string, object>)
				data = (Dictionary<string, object>)inner;
			object alert, contentId;
			if (!data.TryGetValue("alert", out alert) || alert == null)
				return;
			data.TryGetValue("contentId", out contentId);
			var messages = Read();
			messages.Insert(0, new Dictionary<string, string> {
				{ "Name", alert.ToString() },
				{ "Description", alert.ToString() },
				{ "ContentId", contentId == null ? null : contentId.ToString() },
				{ "Date", DateTime.Now.ToString("s", System.Globalization.CultureInfo.InvariantCulture) }
			});
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(messages));
		}

		/// <summary>
		/// The messages as rows, newest first.
		/// </summary>
		internal static List<CMSListContent> Rows
		{
			get { return Read().Select(fields => new CMSListContent(fields) { Name = fields["Name"], Description = fields["Description"] }).ToList(); }
		}
	}
}
