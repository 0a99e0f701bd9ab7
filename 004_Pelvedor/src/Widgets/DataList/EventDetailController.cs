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
		/// The row's event goes to the calendar: its title, description, start, end, location and address
		/// are the row's values under the fields named.
		/// </summary>
		internal void SaveEvent(CMSListContent row)
		{
			if (!IsEnabled)
				return;
			var record = new PropertyBag();
			record["TITLE"] = Value(row, EventNameField);
			record["DESCRIPTION"] = Value(row, EventDescriptionField);
			record["STARTDATE"] = Value(row, EventStartDateField);
			record["ENDDATE"] = Value(row, EventEndDateField);
			record["LOCATION"] = Value(row, EventLocationField);
			record["URL"] = Value(row, EventUrlField);
			IoC.ServiceLocator.Get<Services.ICalendarService>().Add(record);
		}

		static string Value(CMSListContent row, string field)
		{
			var value = field == null ? null : row[field];
			return value is System.DateTime date ? date.ToString("o") : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
