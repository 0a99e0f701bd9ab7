namespace Pelvedor.Controls
{
	/// <summary>
	/// What a date-time picker takes: a day, a time of day, or both.
	/// </summary>
	internal enum DWDateTimePickerMode
	{
		Date,
		Time,
		DateAndTime,
	}
}
