namespace Pelvedor
{
	/// <summary>
	/// The names under which widgets are registered ([Widget]), by the family they belong to.
	/// </summary>
	internal static class WidgetIDs
	{
		internal static class Pelvedor
		{
			internal const string Discography = "Discografie";
			internal const string Faq = "FAQ";
			internal const string People = "Personen";
			internal const string Locations = "Locaties";
			internal const string Products = "Producten";
			internal const string Link = "Link";
			internal const string PDFList = "PDF";
			internal const string AlbumWidget = "Album";
			internal const string ArtistPageWidget = "ArtistPage";
			internal const string PdfViewWidget = "PDFViewer";
		}

		internal static class WebKit
		{
			internal const string WebkitView = "WebPage";
		}

		internal static class Widget
		{
			internal const string EventWidget = "Event";
		}

		internal static class Appointments
		{
			internal const string ScheduleAppointmentWidget = "Appointments__ScheduleAppointment";
		}
	}
}
