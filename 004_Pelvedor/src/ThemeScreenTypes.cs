namespace Pelvedor
{
	/// <summary>
	/// The screen kinds a theme lays out, numbered as the widgets' displays.
	/// </summary>
	internal enum ThemeScreenTypes
	{
		LeftScreen = 1,
		RightScreen = 2
	}
}
