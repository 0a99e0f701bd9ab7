namespace Pelvedor
{
	/// <summary>
	/// The product the application belongs to, from its settings: the API version of its links,
	/// its site and its name.
	/// </summary>
	internal class ConfigInfo
	{
		static string Setting (string name, string fallback)
		{
			string value;
			return ConfigurationStrings.TryGetValue (name, out value) && !string.IsNullOrEmpty (value) ? value : fallback;
		}

		internal string ApiVersion {
			get { return Setting ("ApiVersion", "1"); }
		}

		internal string ProductUrl {
			get { return Setting ("ProductUrl", LaunchHelper.RuntimeUrl); }
		}

		internal string ProductName {
			get { return Setting ("ProductName", ApplicationInfo.Current?.Name ?? ""); }
		}
	}
}
