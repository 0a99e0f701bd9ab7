using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// The camera of the device as a camera layout uses it; a device without a camera keeps what
	/// is set.
	/// </summary>
	internal class CameraDevice
	{
		internal bool FlashOn { get; private set; }

		internal CGPoint FocusPoint { get; set; }

		internal void SetFlash(bool on, bool auto)
		{
			FlashOn = on;
		}
	}
}
