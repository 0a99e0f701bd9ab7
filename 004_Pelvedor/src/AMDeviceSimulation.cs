namespace Pelvedor
{
	/// <summary>
	/// The device the designer simulates: none, a phone width or a tablet size (W/X wide, SW/SH small wide/high).
	/// </summary>
	internal enum AMDeviceSimulation
	{
		None,
		W1024,
		X1024,
		SW728,
		SH728,
		SW1024,
		SH1024
	}
}
