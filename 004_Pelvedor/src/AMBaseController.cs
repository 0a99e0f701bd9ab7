using System;

namespace Pelvedor
{
	/// <summary>
	/// The base of the app's own screens that host or show others.
	/// </summary>
	internal class AMBaseController : WidgetBase
	{
		public AMBaseController()
		{
		}

		public AMBaseController(IntPtr ptr) : base(ptr)
		{
		}
	}
}
