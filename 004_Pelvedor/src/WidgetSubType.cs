namespace Pelvedor
{
	/// <summary>
	/// The displays of a widget that a second screen of it shows, numbered as the widgets' displays.
	/// </summary>
	internal static class WidgetSubType
	{
		/// <summary>
		/// The cover flow of a feed's images (DWCoverFlow).
		/// </summary>
		internal const int Coverflow = 3;
	}
}
