namespace Pelvedor
{
	/// <summary>
	/// The texts the app shows in its own views.
	/// </summary>
	internal static class LocalizedText
	{
		internal const string App_Name = "Pelvedor";

		internal const string OK = "OK";

		internal const string Unlock_QR_scan_information = "Scan the QR code to unlock this page. Tap here to scan again.";
	}
}
