namespace Pelvedor
{
	/// <summary>
	/// The app's settings as the video screens read them: the application's, else the saved ones.
	/// </summary>
	class XAppSettings
	{
		internal static XAppSettings Instance { get; } = new XAppSettings();

		/// <summary>
		/// The device's push token as saved under "DeviceToken"; null when none is.
		/// </summary>
		internal static string DeviceToken
		{
			get { return EnvironmentController.GetSetting("DeviceToken"); }
		}

		/// <summary>
		/// The same settings, read as the app's configuration.
		/// </summary>
		internal XAppSettings AppSettingsConfiguration
		{
			get { return this; }
		}

		internal string GetSetting(string name)
		{
			return EnvironmentController.GetSetting(name);
		}
	}
}
