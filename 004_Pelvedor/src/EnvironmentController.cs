using System;

namespace Pelvedor
{
	/// <summary>
	/// The settings of the running application that widgets read: the application's settings,
	/// over which an item's own setting of the same name goes.
	/// </summary>
	internal static class EnvironmentController
	{
		/// <summary>
		/// The data source a widget uses when its item names none (setting "DefaultDataSource");
		/// null when the application sets none.
		/// </summary>
		internal static string DefaultDataSource
		{
			get { return GetSetting("DefaultDataSource"); }
		}

		/// <summary>
		/// The application's setting of the name; null when it sets none.
		/// </summary>
		internal static string GetSetting(string name)
		{
			var application = ApplicationInfo.Current;
			string value;
			return application != null && application.Settings.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// The setting of the name for the widget of the item with the id: the item's own, else
		/// the application's.
		/// </summary>
		internal static string GetWidgetSetting(string name, Guid applicationItemId)
		{
			var item = CommandHandler.FindApplicationItem(i => i.Id == applicationItemId);
			return (item != null ? item[name] : null) ?? GetSetting(name);
		}
	}
}
