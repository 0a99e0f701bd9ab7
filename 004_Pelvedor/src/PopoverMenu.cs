/*
 * A static holder for one popover and the overlay view behind it. Hide closes the popover and
 * fades the overlay; TogglePopup hides an open popover and otherwise only logs.
 */
using Foundation;
using UIKit;
using CoreAnimation;
using CoreGraphics;


using System.Runtime;


namespace Pelvedor
{
    static class PopoverMenu
    {
        private static DWPopoverControl popup;
        private static UIView viewOverlay;    

		#region close / open menu
        /// <summary>
        /// Closes the popover when there is one and clears popup. The overlay is cleared either
        /// way, so viewOverlay must be set before Hide is called.
        /// </summary>
        public static void Hide(bool animated)
        {
            if (popup != null)
            {
                popup.HidePopover();
                if (animated)
                {
                    int count = 0;
                    // Fades over 15 ticks at 30 per second, about half a second; the last
                    // tick clears the overlay fully.
                    NSTimer timer = NSTimer.CreateRepeatingScheduledTimer(1f / 30f, (t) =>
                    {
                        count++;
                        if (count >= 15)
                        {
                            viewOverlay.Alpha = 0.0f;
                            t.Invalidate();
                            return;
                        }
                        // Each tick lowers alpha by 2/30, about 0.067. From full alpha, fourteen
                        // ticks take it down about 0.93 and the fifteenth sets 0.
                        viewOverlay.Alpha = viewOverlay.Alpha - 1f / 30f * 2;
                    });
                }
                else
                {
                    viewOverlay.Alpha = 0.0f;
                }
                popup = null;
            }
            else
            {

                viewOverlay.Alpha = 0.0f;
                popup = null;
            }
        }
        #endregion
        #region updating

        private static void UpdateProgressChanged(object sender, ProgressEventArgs e)
        {
            DoRefresh((UIActivityIndicatorView)sender);
        }

        private static void DoRefresh(UIActivityIndicatorView indicator = null)
        {
        }

        #endregion

        /// <summary>
        /// With no popover open this only logs; with one open it hides it with the fade.
        /// </summary>
        public static void TogglePopup(UIView position = null)
        {
            if (popup == null)
            {
				Logging.Info("Sending share event via tracking");
            }
            else
            {
                Hide(true);
            }
        }

		#region menu option



        private static void AddOptionButton(DWLinearLayout lin, AMDeviceSimulation device, string title, bool selected)
        {
            var linItem = new DWLinearLayout();
            linItem.LayoutDirection = DWLinearLayout.Direction.Horizontal;
            linItem.WidthSpec = "wrap";
            linItem.HeightSpec = "wrap";
            linItem.Padding = DWPadding.Zero;


            var label = new UILabel();
            label.Text = title;
            label.Tag = 1234;
            linItem.AddSubview(label);

            lin.AddSubview(linItem);

            linItem.UserInteractionEnabled = true;
        }
		#endregion

    }
}
