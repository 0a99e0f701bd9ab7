using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Reads objects from JSON text.
	/// </summary>
	internal static class Json
	{
		/// <summary>
		/// The object the text describes; null for empty text.
		/// </summary>
		/// <summary>
		/// The data of the JSON file (an object's values by name); empty when the file is missing.
		/// </summary>
		internal static Valvonix.Lib.Base.RCData CreateFromFileName(string path)
		{
			var data = Valvonix.Lib.Base.RCData.New;
			if (System.IO.File.Exists(path))
				foreach (var pair in Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(path)))
					data[pair.Key] = pair.Value.ToString();
			return data;
		}

		internal static T Deserialize<T>(string text)
		{
			return string.IsNullOrWhiteSpace(text) ? default(T) : JsonConvert.DeserializeObject<T>(text);
		}
	}
}
