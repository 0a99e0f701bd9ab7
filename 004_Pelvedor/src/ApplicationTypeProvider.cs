namespace Pelvedor
{
	/// <summary>
	/// Gives the service that keeps the installed applications of each kind.
	/// </summary>
	internal static class ApplicationTypeProvider
	{
		internal static Services.IApplicationService GetApp()
		{
			return IoC.ServiceLocator.Get<Services.IApplicationService>();
		}

		static readonly AppointmentsProvider appointments = new AppointmentsProvider();

		/// <summary>
		/// The appointment calls of the booking screens.
		/// </summary>
		internal static AppointmentsProvider Appointments
		{
			get { return appointments; }
		}
	}
}
