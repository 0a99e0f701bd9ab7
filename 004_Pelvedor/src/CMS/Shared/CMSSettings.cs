namespace CMS.Shared
{
	/// <summary>
	/// The settings the backend's subscribe calls send.
	/// </summary>
	static class CMSSettings
	{
		/// <summary>
		/// The app's push certificate key (setting "FCMiOSProductionKey").
		/// </summary>
		internal static string FCMiOSProductionKey
		{
			get { return Pelvedor.EnvironmentController.GetSetting("FCMiOSProductionKey"); }
		}
	}
}
