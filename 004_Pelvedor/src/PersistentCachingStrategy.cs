using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Keeps an item's rows on the device (a JSON file in the cache folder), so they show at once
	/// the next time, before the backend answers.
	/// </summary>
	class PersistentCachingStrategy
	{
		internal bool KeepsContent { get { return true; } }

		static string PathFor(string key)
		{
			return Path.Combine(Services.ContextService.Context.CacheLocation, "Content_" + key + ".json");
		}

		internal List<CMSListContent> Load(string key)
		{
			var path = PathFor(key);
			if (!File.Exists(path))
				return null;
			var rows = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(File.ReadAllText(path));
			return rows.Select(fields => new CMSListContent(fields)).ToList();
		}

		internal void Save(string key, List<CMSListContent> rows)
		{
			var path = PathFor(key);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var fields = rows.Select(row => row.FieldNames.ToDictionary(name => name, name => row[name] == null ? null : row[name].ToString())).ToList();
			File.WriteAllText(path, JsonConvert.SerializeObject(fields));
		}
	}
}
