namespace Pelvedor
{
	/// <summary>
	/// Which data the application keeps between runs, from its settings.
	/// </summary>
	internal static class DataCaching
	{
		/// <summary>
		/// Whether Facebook's answers are kept; yes unless the application's setting
		/// CacheFacebookData is "false".
		/// </summary>
		internal static bool CacheFacebookData
		{
			get { return !string.Equals(ConfigManager.GetValueForKey("CacheFacebookData"), "false", System.StringComparison.OrdinalIgnoreCase); }
		}
	}
}
