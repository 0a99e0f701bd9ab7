namespace Pelvedor
{
	/// <summary>
	/// Where an app's scanned codes go: the page's tag and the field the code is handed on in.
	/// </summary>
	internal class ScanAppInfo
	{
		internal string PageTag { get; set; }
		internal string ScanField { get; set; }
	}
}
