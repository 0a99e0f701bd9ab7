namespace Pelvedor
{
	/// <summary>
	/// Values kept by key between runs, in the app's settings.
	/// </summary>
	internal static class PersistentStore
	{
		internal static void SetValue(string key, string value)
		{
			IoC.ServiceLocator.Get<Services.IApplicationSettingsService>().SaveValue(key, value);
		}

		/// <summary>
		/// The value kept under the key; null when none is.
		/// </summary>
		internal static string GetValue(string key)
		{
			return IoC.ServiceLocator.Get<Services.IApplicationSettingsService>().LoadValue(key, null) as string;
		}
	}
}
