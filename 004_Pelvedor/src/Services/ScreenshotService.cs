using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// The state of the app cache the screenshotter build prepares before it takes screenshots.
	/// </summary>
	internal static class ScreenshotService
	{
		/// <summary>
		/// Whether the app cache is being prepared.
		/// </summary>
		internal static bool IsAppCachePreparing { get; set; }

		/// <summary>
		/// Whether the app cache is ready.
		/// </summary>
		internal static bool IsAppCachePrepared { get; set; }
	}
}
