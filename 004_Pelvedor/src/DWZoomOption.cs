/*
 * Bundles a fixed DWGuiZoomMode, set only by the constructor, with a settable zoom mode, zoom
 * factor and column counts for phone and tablet.
 */
using Pelvedor;
using CoreGraphics;

namespace Pelvedor
{
	class DWZoomOption
	{
		public DWGuiZoomMode Settings { get; private set; }

		public ZoomMode ZoomMode { get; set; }

		public float ZoomFactor { get; set; }
		public float PhoneColumns { get; set; }
		public float TabletColumns{get;set;}

		public DWZoomOption(DWGuiZoomMode settings)
		{
			Settings = settings;
		}
	}

}
