using System;

using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The settings of the running application that widgets read: the values saved on the device
	/// and the application's settings, over which an item's own setting of the same name goes.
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
		/// The value saved under the name, else the application definition's setting of that name;
		/// null when neither has one.
		/// </summary>
		internal static string GetSetting(string name)
		{
			string defined = null;
			ServiceLocator.Get<ApplicationContext>()?.Application?.Settings?.TryGetValue(name, out defined);
			return ServiceLocator.Get<IApplicationSettingsService>().LoadValue(name, defined) as string;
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
