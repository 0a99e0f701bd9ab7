namespace Pelvedor.Widgets.Appointments
{
	/// <summary>
	/// The argument names under which the appointment steps hand on the chosen location and type.
	/// </summary>
	internal static class AppointmentTypes
	{
		internal const string SelectedAppointmentLocationArguments = "SelectedAppointmentLocation";
		internal const string SelectedAppointmentTypeArguments = "SelectedAppointmentType";
	}
}
