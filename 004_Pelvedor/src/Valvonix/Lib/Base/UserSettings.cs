// Stand-in of the Valvonix library's user settings: a setting is read from the running application's
// settings (its settings/setting elements) under the setting's name.
using Pelvedor;
using Pelvedor.IoC;

namespace Valvonix.Lib.Base
{
	/// <summary>
	/// The user's settings, by name.
	/// </summary>
	internal static class UserSettings
	{
		/// <summary>
		/// The names of the settings.
		/// </summary>
		internal enum Settings
		{
			Bellen,
		}

		/// <summary>
		/// The value of the setting; null when the application has none.
		/// </summary>
		/// <summary>
		/// The user signed in; null for none.
		/// </summary>
		internal static User User { get; set; }

		internal static string Get(Settings setting)
		{
			string value = null;
			ServiceLocator.Get<ApplicationContext>()?.Application?.Settings?.TryGetValue(setting.ToString(), out value);
			return value;
		}
	}
}
