namespace ML
{
	/// <summary>
	/// The app's device identities as the backend's subscribe calls send them.
	/// </summary>
	class AppConfig
	{
		internal static AppConfig App { get; } = new AppConfig();

		internal string DeviceToken
		{
			get { return Pelvedor.XAppSettings.DeviceToken; }
		}

		internal string FCMToken
		{
			get { return Firebase.Service.InstanceId.InstanceId.SharedInstance.Token; }
		}
	}
}
