using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System
{
	/// <summary>
	/// A folder, with the file helpers the app uses on it.
	/// </summary>
	internal class Dir
	{
		readonly string path;

		internal Dir(string path)
		{
			this.path = path;
		}

		internal string Combine(string name)
		{
			return Path.Combine(path, name);
		}

		/// <summary>
		/// Writes content as one JSON object to the file name; kind only tells the log which
		/// translations they are.
		/// </summary>
		internal void WriteFileAsJson(object name, Lang kind, Dictionary<string, string> content)
		{
			var file = Combine(name.ToString());

			Log.Debug("Writing {0} {1} translations to {2}", content.Count, kind, file);

			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonConvert.SerializeObject(content, Formatting.Indented));
		}

		/// <summary>
		/// Hands the JSON object in the file name to reader; nothing happens when the file does not
		/// exist.
		/// </summary>
		internal void ReadFileFromJson(object name, Action<JObject> reader)
		{
			var file = Combine(name.ToString());

			if (!File.Exists(file))
				return;

			reader(JObject.Parse(File.ReadAllText(file)));
		}
	}
}
