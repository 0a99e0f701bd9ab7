namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The event of a detail page: whether a row can be saved in the calendar, and the fields that
	/// give a row's event.
	/// </summary>
	internal class EventDetailController
	{
		internal bool IsEnabled { get; private set; }

		internal string EventNameField { get; set; }

		internal string EventStartDateField { get; set; }

		internal string EventEndDateField { get; set; }

		internal string EventLocationField { get; set; }

		internal string EventUrlField { get; set; }

		internal string EventDescriptionField { get; set; }

		internal void SetEnabled(bool enabled)
		{
			IsEnabled = enabled;
		}

		/// <summary>
		/// The device has no calendar to save the row's event in; the user is told so.
		/// </summary>
		internal void SaveEvent(CMSListContent row)
		{
			if (IsEnabled)
				UserMessage.ShowWarning(@"Pelvedor", @"The event '" + row.Name + @"' cannot be saved on this device.");
		}
	}
}
