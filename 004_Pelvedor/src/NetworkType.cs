namespace Pelvedor
{
	/// <summary>
	/// The kind of network the device is on.
	/// </summary>
	internal enum NetworkType
	{
		Unknown,
		WiFi,
		Cellular
	}
}
