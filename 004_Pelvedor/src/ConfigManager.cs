using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The settings of the running application by key (e.g. "ASAFBIID", the app's Facebook page).
	/// </summary>
	internal static class ConfigManager
	{
		/// <summary>
		/// The setting's value, or null when the application does not set it.
		/// </summary>
		internal static string GetValueForKey(string key)
		{
			var info = ContextService.Context.GetApplicationOrNull();
			string value = null;
			if (info != null && info.Settings != null)
				info.Settings.TryGetValue(key, out value);
			return value;
		}
	}
}
