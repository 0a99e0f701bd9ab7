namespace PelvedorBinding
{
	/// <summary>
	/// Called on every accelerometer sample; the sample itself is not passed on.
	/// </summary>
	internal delegate void DoAccelerateDelegate();
}
