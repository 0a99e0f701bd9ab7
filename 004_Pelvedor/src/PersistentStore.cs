using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Values the app keeps across its runs, by key, in the user's defaults.
	/// </summary>
	internal static class PersistentStore
	{
		/// <summary>
		/// The kept value; null when none is kept.
		/// </summary>
		internal static string GetValue(string key)
		{
			return NSUserDefaults.StandardUserDefaults.StringForKey(key);
		}

		internal static void SetValue(string key, string value)
		{
			NSUserDefaults.StandardUserDefaults.SetString(value, key);
		}
	}
}
