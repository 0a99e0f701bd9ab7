namespace Pelvedor
{
	/// <summary>
	/// Which zoom control the screen offers the user.
	/// </summary>
	enum DWGuiZoomMode
	{
		None,
		Pinch,
		Buttons,
	}
}
