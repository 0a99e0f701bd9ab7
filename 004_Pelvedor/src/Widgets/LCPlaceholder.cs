/*
 * The "LockContent" widget, a placeholder for locked content. It builds a panel coloured with the
 * page's foreground colour and an empty image slot of at most 48 by 48 points.
 */
using System;
using System.Drawing;

namespace Pelvedor.Widgets
{
	[Widget("LockContent")]
	internal class LCPlaceholder : WidgetBase
	{
		DWLinearLayout linContent;
		DWImageViewLayout imgLocked;

		public LCPlaceholder ()
		{}

		public LCPlaceholder(IntPtr ptr) : base(ptr) {}

		protected override void ViewDidStart()
		{
			linContent = new DWLinearLayout() {};
			linContent.Bind("backgroundColor", () => AMPage.AMForegroundColor);
			// Each measure makes the panel as tall as the view less the status bar offset and
			// moves it down by that offset. Example: view 568 high with offset 20 gives a panel
			// 548 high, 20 points lower.
			linContent.DidMeasureBounds += (obj) => {
				if (linContent != null && UIView != null) {
					linContent.Size = new SizeF(obj.Width, (float)(UIView.Frame.Height - DrawingConstants.StatusBarOffset));
					linContent.UI.Frame = new CoreGraphics.CGRect(linContent.UI.Frame.X, 
					                                              linContent.UI.Frame.Y + DrawingConstants.StatusBarOffset, 
					                                              linContent.UI.Frame.Width,
					                                              linContent.UI.Frame.Height);
				}
			};
			UIView.Add(linContent);

			imgLocked = new DWImageViewLayout () {
				MaximumSize = new SizeF(48,48)
			};
			linContent.Children.Add(imgLocked);
		}
	}
}
