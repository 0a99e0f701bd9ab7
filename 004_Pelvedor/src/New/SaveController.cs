using System.Collections.Generic;

namespace Pelvedor.New
{
	/// <summary>
	/// Keeps what a widget stores by key for the widgets it opens later.
	/// </summary>
	static class SaveController
	{
		static readonly Dictionary<string, object> presets = new Dictionary<string, object>();

		internal static void SetPreset(string key, object value)
		{
			lock (presets)
				presets[key] = value;
		}

		/// <summary>
		/// The preset kept under the key; false (and null) when there is none.
		/// </summary>
		internal static bool TryGetPreset(string key, out Preset preset)
		{
			object value;
			lock (presets)
				presets.TryGetValue(key, out value);
			preset = value as Preset;
			return preset != null;
		}

		/// <summary>
		/// The object kept under the key; the default when there is none or it is of another type.
		/// </summary>
		internal static T GetObject<T>(string key, T defaultValue)
		{
			object value;
			lock (presets)
				presets.TryGetValue(key, out value);
			return value is T ? (T)value : defaultValue;
		}
	}
}
