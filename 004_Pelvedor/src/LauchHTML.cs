namespace Pelvedor
{
	/// <summary>
	/// The HTML pages a screen shows text in; XXXXX stands for the text.
	/// </summary>
	internal static class LauchHTML
	{
		internal const string HTMLDetailTemplate = "<html><body>XXXXX</body></html>";
	}
}
