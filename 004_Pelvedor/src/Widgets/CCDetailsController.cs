using System;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// A screen of the loyalty card's page that others return to.
	/// </summary>
	internal class CCDetailsController : AMBaseController
	{
		public CCDetailsController()
		{
		}

		public CCDetailsController(IntPtr ptr) : base(ptr)
		{
		}
	}
}
