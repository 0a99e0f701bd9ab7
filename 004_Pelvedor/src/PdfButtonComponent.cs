namespace Pelvedor
{
	/// <summary>
	/// The button of an event's screen that shows its row's PDF.
	/// </summary>
	internal class PdfButtonComponent : UIComponent
	{
		public CMSListContent Data { get; set; }
	}
}
