using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The geometry of the screen the app is laid out on: its orientation, the size of the screen
	/// in that orientation, and the values measured for fonts and templates during a run.
	/// AppData.ClearInstance empties all of it when the app restarts.
	/// </summary>
	internal class ScreenGeometry
	{
		static readonly object syncRoot = new object();
		static ScreenGeometry globalInstance;

		/// <summary>
		/// Whether the app is laid out in landscape; set by AppData.IsLandscapeOrientation.
		/// </summary>
		internal static bool IsLandscape { get; set; }

		internal static readonly Dictionary<string, nfloat> FontScaleFactorCache = new Dictionary<string, nfloat>();
		internal static readonly Dictionary<string, nfloat> TemplateDesiredWidthCache = new Dictionary<string, nfloat>();
		internal static readonly Dictionary<string, nfloat> TemplateDesiredHeightCache = new Dictionary<string, nfloat>();
		internal static readonly Dictionary<string, bool> EmbeddedVideoCanPausedCache = new Dictionary<string, bool>();

		/// <summary>
		/// Answers worked out once per run; null until they are.
		/// </summary>
		internal static bool? IsRenderingImplementationSupported;
		internal static bool? NoFBoxForATTInMaxElements;
		internal static bool? NoFBoxForFh7;
		internal static bool? UseFolderHack;

		/// <summary>
		/// The geometry of the main screen, read on first use.
		/// </summary>
		internal static ScreenGeometry Global {
			get {
				lock (syncRoot) {
					if (globalInstance == null)
						globalInstance = new ScreenGeometry (UIScreen.MainScreen);
					return globalInstance;
				}
			}
		}

		/// <summary>
		/// Drops the geometry of the main screen, so the next use reads it again.
		/// </summary>
		internal static void ClearGlobalInstance ()
		{
			lock (syncRoot) {
				globalInstance = null;
			}
		}

		readonly CGSize portraitSize;

		ScreenGeometry (UIScreen screen)
		{
			var bounds = screen.Bounds;
			portraitSize = new CGSize ((nfloat)Math.Min (bounds.Width, bounds.Height), (nfloat)Math.Max (bounds.Width, bounds.Height));
			Scale = screen.Scale;
		}

		/// <summary>
		/// The size of the screen in the current orientation.
		/// </summary>
		internal CGSize ScreenSize {
			get { return IsLandscape ? new CGSize (portraitSize.Height, portraitSize.Width) : portraitSize; }
		}

		internal nfloat Scale { get; }
	}
}
