using System;

namespace Pelvedor
{
	/// <summary>
	/// The calendar entry to make: its title, description, place and time.
	/// </summary>
	internal class CalendarEntryCreateOptions
	{
		internal string Title { get; set; }
		internal string Description { get; set; }
		internal string Location { get; set; }
		internal DateTime StartDateTime { get; set; }
		internal DateTime EndDateTime { get; set; }
		internal bool ShowAlertBeforeRedirectingToApp { get; set; }
	}
}
