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
		internal static T Deserialize<T>(string text)
		{
			return string.IsNullOrWhiteSpace(text) ? default(T) : JsonConvert.DeserializeObject<T>(text);
		}
	}
}
