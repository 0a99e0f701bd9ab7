using System;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// A screen of the loyalty card's page that others return to.
	/// </summary>
	internal class CCContactsController : AMBaseController
	{
		public CCContactsController()
		{
		}

		public CCContactsController(IntPtr ptr) : base(ptr)
		{
		}
	}
}
