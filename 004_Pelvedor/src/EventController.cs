namespace Pelvedor
{
	/// <summary>
	/// The item of an event's screen and its parts that a refresh of the event updates (EVHelper).
	/// </summary>
	internal class EventController : ApplicationItem
	{
		public MapComponent MapComponent { get; set; }

		public AttachmentsComponent AttachmentsComponent { get; set; }

		public PdfButtonComponent ShowPdfButton { get; set; }
	}
}
