using System.Collections.Generic;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The running app's configuration: its settings and its items.
	/// </summary>
	internal class ConfigData
	{
		public ConfigData(ApplicationInfo app)
		{
			Settings = new ConfigSettings(app.Settings);
			Applications = app.Items ?? new List<ApplicationItem>();
		}

		public ConfigSettings Settings { get; }

		public IEnumerable<ApplicationItem> Applications { get; }
	}
}
