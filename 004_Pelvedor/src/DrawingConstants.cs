namespace Pelvedor
{
	/// <summary>
	/// Fixed measures of the screen's drawing.
	/// </summary>
	internal static class DrawingConstants
	{
		/// <summary>
		/// The height of the status bar above a screen's content.
		/// </summary>
		internal const float StatusBarOffset = 20;
	}
}
