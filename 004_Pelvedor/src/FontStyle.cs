namespace Pelvedor
{
	/// <summary>
	/// The styles of the app's font (AppDelegate.Font).
	/// </summary>
	internal enum FontStyle
	{
		Normal,
		Bold
	}
}
