using System.Linq;
using Foundation;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Turns a backend answer into the parameters of an analytics event.
	/// </summary>
	static class FirebaseAnalyticsConverter
	{
		/// <summary>
		/// The answer's top-level text and number values by name; null when the answer is no JSON
		/// object or has none.
		/// </summary>
		internal static NSDictionary PrepareFirebaseData(string answer)
		{
			JObject json;
			try
			{
				json = JObject.Parse(answer ?? "");
			}
			catch (Newtonsoft.Json.JsonException)
			{
				return null;
			}
			var values = json.Properties().Where(p => p.Value is JValue && ((JValue)p.Value).Value != null).ToList();
			if (values.Count == 0)
				return null;
			return NSDictionary.FromObjectsAndKeys(values.Select(p => (object)((JValue)p.Value).Value.ToString()).ToArray(), values.Select(p => (object)p.Name).ToArray());
		}
	}
}
