namespace Pelvedor.DataModel
{
	/// <summary>
	/// The registration of this device for push messages: the runtime version, the push token, the
	/// id of the runtime and the device's identifier.
	/// </summary>
	internal class InitialData
	{
		public string Version { get; set; }

		public string DeviceToken { get; set; }

		public string AMDeviceId { get; set; }

		public string Identifier { get; set; }
	}
}
