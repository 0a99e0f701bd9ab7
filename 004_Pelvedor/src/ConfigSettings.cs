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
			StyleObject = Style == "basic" ? Pelvedor.Style.basic : Style == "moving" ? Pelvedor.Style.moving : null;
			InformationText = settings != null && settings.TryGetValue("InformationText", out value) ? value : null;
		}

		public string Style { get; set; }

		/// <summary>
		/// The style the bars take: the one the setting names ("basic", "moving"); none otherwise.
		/// </summary>
		public Style StyleObject { get; set; }

		public string InformationText { get; set; }
	}
}
