namespace Pelvedor
{
	/// <summary>
	/// The kind of device the app runs on.
	/// </summary>
	internal enum DeviceType
	{
		Phone,
		Tablet,
	}
}
