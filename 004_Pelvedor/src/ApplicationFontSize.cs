namespace Pelvedor
{
	/// <summary>
	/// The sizes of the app's fonts, in points.
	/// </summary>
	internal enum ApplicationFontSize
	{
		SMALL = 12,
		MEDIUM = 15,
		LARGE = 18,
	}
}
