namespace Pelvedor
{
	/// <summary>
	/// Settings of the app a user or the app itself chose: the advertising ones.
	/// </summary>
	class AppSettings
	{
		internal AdvertisingSettings Advertising { get; set; } = new AdvertisingSettings();

		internal GuiSettings Gui { get; set; } = new GuiSettings();

		internal ApplicationColors ApplicationColors { get; set; } = new ApplicationColors();

		internal SecuritySettings Security { get; set; } = new SecuritySettings();

		/// <summary>
		/// The build of the app that was bought (a bought-version lock names it).
		/// </summary>
		internal string BuildTag { get; set; } = typeof(AppSettings).Assembly.GetName().Version.ToString();

		/// <summary>
		/// The app's name, its customer's code and the tag of its build, as shown in debug lines.
		/// </summary>
		internal string Name { get { return (ApplicationInfo.Current ?? TheApp.Current?.Info)?.Name; } }

		internal string CustomerCode { get; set; } = "";

		internal PropertySettings Properties { get; set; } = new PropertySettings();
	}
}
