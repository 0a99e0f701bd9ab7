using System.Collections.Generic;

namespace FacebookModel
{
	/// <summary>
	/// A page of events as Facebook gives it.
	/// </summary>
	[Foundation.Preserve(AllMembers = true)]
	class EventsPage
	{
		public List<Event> data { get; set; } = new List<Event>();
	}
}
