using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// How a booking ended, with the portal's answer.
	/// </summary>
	internal class AppointmentBookingResult
	{
		internal ExternalWebCallResult.ResultType Result { get; set; }
		internal ExternalWebCallResult Response { get; set; }
	}
}
