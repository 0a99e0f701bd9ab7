using Pelvedor.Services.IOS;

namespace Pelvedor
{
	/// <summary>
	/// The texts of the booking screens.
	/// </summary>
	internal static class MediumLocalization
	{
		internal static string BookingFailedTitle { get { return LocalizedStrings.BT("BookingFailedTitle"); } }
		internal static string BookingFailedMessage { get { return LocalizedStrings.BT("BookingFailedMessage"); } }
		internal static string BookingSuccessMessage { get { return LocalizedStrings.BT("BookingSuccessMessage"); } }
	}
}
