using System;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// A screen of the loyalty card's page that others return to.
	/// </summary>
	internal class ImageBackgroundController : AMBaseController
	{
		public ImageBackgroundController()
		{
		}

		public ImageBackgroundController(IntPtr ptr) : base(ptr)
		{
		}
	}
}
