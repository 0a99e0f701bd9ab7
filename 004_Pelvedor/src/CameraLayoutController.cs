using System;

namespace Pelvedor
{
	/// <summary>
	/// The screen of a camera layout: its background; the picture of a device without a camera is
	/// empty.
	/// </summary>
	internal class CameraLayoutController : AMBaseController
	{
		internal CameraLayout Layout { get; set; }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			if (Layout != null && Layout.CameraBackgroundColor != null)
				View.BackgroundColor = Layout.CameraBackgroundColor;
		}
	}
}
