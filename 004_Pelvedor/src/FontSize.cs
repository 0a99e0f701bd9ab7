namespace Pelvedor
{
	/// <summary>
	/// The sizes of the app's font (AppDelegate.Font).
	/// </summary>
	internal enum FontSize
	{
		Small,
		Normal,
		Large
	}
}
