namespace Pelvedor
{
	/// <summary>
	/// The device the app runs on.
	/// </summary>
	internal class AMContext
	{
		/// <summary>
		/// A tablet when the device is an iPad, else a phone.
		/// </summary>
		internal static DeviceType DeviceType
		{
			get { return UI.Instance.IsIpad ? DeviceType.Tablet : DeviceType.Phone; }
		}
	}
}
