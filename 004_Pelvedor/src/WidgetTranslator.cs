namespace Pelvedor
{
	/// <summary>
	/// The texts that widgets show, by key within a section (e.g. "Views" of "video_detail").
	/// </summary>
	class WidgetTranslator
	{
		/// <summary>
		/// The app's text for the key; the app ships no translations, so it is the default text.
		/// </summary>
		internal string Translate(string key, string section, string defaultText)
		{
			return defaultText;
		}

		/// <summary>
		/// The voting widgets' shared data.
		/// </summary>
		internal VTData VT { get; } = new VTData();
	}
}
