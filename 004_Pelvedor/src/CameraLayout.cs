using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// How the camera's screen is set up: its zoom, what is done when it starts, at a tap and when
	/// the zoom changes, and its background.
	/// </summary>
	internal class CameraLayout
	{
		internal double ZoomFactor { get; set; } = 1;

		internal Action<CameraLayout> OnInitialize { get; set; }

		internal Action<CameraLayout, CGPoint> OnTapToFocus { get; set; }

		internal UIColor CameraBackgroundColor { get; set; }

		internal Func<object> OnZoomChange { get; set; }

		/// <summary>
		/// The camera device (a device without a camera: one that does nothing).
		/// </summary>
		internal CameraDevice Device { get; } = new CameraDevice();

		/// <summary>
		/// Focuses the camera at the point.
		/// </summary>
		internal void AutoFocus(CGPoint point)
		{
			Device.FocusPoint = point;
		}
	}
}
