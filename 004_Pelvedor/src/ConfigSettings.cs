using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The look and information settings of the running app (its settings "Style" and
	/// "InformationText").
	/// </summary>
	internal class ConfigSettings
	{
		public ConfigSettings(Dictionary<string, string> settings)
		{
			string value;
			Style = settings != null && settings.TryGetValue("Style", out value) ? value : null;
			InformationText = settings != null && settings.TryGetValue("InformationText", out value) ? value : null;
		}

		public string Style { get; set; }

		/// <summary>
		/// The style the bars take; none unless the setting names one.
		/// </summary>
		public Style StyleObject { get; set; }

		public string InformationText { get; set; }
	}
}
