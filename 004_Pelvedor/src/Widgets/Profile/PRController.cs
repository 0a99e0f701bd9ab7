using System;

namespace Pelvedor.Widgets.Profile
{
	/// <summary>
	/// The signed-in user's profile screen (widget "Logic__Profile"), also used to search users.
	/// </summary>
	[Foundation.Preserve(AllMembers = true)]
	class PRController : WidgetBase
	{
		public PRController()
		{
		}

		public PRController(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// Whether the screen searches users rather than showing the profile.
		/// </summary>
		internal bool IsSearching { get; set; }
	}
}
