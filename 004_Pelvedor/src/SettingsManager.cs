namespace Pelvedor
{
	/// <summary>
	/// Settings of the running application that the widgets read as numbers.
	/// </summary>
	internal static class SettingsManager
	{
		/// <summary>
		/// How many photos a page of a photo feed holds: the app setting AantalFotosPerPage, else 20.
		/// </summary>
		internal static int AantalFotosPerPage {
			get {
				int count;
				return int.TryParse(ConfigManager.GetValueForKey("AantalFotosPerPage"), out count) && count > 0 ? count : 20;
			}
		}
	}
}
