using System;
using Foundation;

namespace Pelvedor.Widgets.Music
{
	/// <summary>
	/// The track list of a music item whose data source is SoundCloud.
	/// </summary>
	[Preserve (AllMembers = true)]
	class SoundCloudWidgetController : MusicController
	{
		public SoundCloudWidgetController(nint ptr) : base (ptr)
		{}

		public SoundCloudWidgetController() : base ()
		{}
	}
}
