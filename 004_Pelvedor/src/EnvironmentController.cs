using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The settings of the running application by name.
	/// </summary>
	internal static class EnvironmentController
	{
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
	}
}
