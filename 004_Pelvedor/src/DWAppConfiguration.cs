namespace Pelvedor
{
	/// <summary>
	/// Fixed sizes of the app's screen layout.
	/// </summary>
	static class DWAppConfiguration
	{
		/// <summary>
		/// Width in points of the strip of a background overlay laid over the screen's right edge.
		/// </summary>
		internal const int OverlayedSize = 20;
	}
}
