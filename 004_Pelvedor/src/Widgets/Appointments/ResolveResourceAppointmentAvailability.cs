namespace Pelvedor.Widgets.Appointments
{
	/// <summary>
	/// The step that works out which resources are free on a day; the item keeps the arguments it
	/// was made with (StartOffDay, the day asked) under this type.
	/// </summary>
	internal class ResolveResourceAppointmentAvailability
	{
	}
}
