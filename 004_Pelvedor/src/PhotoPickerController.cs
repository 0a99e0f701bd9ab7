namespace Pelvedor
{
	/// <summary>
	/// The names of a photo's fields (its title, participant, date and description) that the photo
	/// screens show.
	/// </summary>
	internal static class PhotoPickerController
	{
		internal const string TITELTAG = "Titel";
		internal const string DEELTAG = "Deelnemer";
		internal const string DATUMTAG = "Datum";
		internal const string OMSCHRIJTAG = "Omschrijving";
	}
}
