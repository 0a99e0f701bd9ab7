using UIKit;
using PelveDor.Controllers;

namespace Pelvedor
{
    /**
     * Shows a view fullscreen
	 */
    internal class ViewViewController : WidgetBase
    {
        DWFrameLayout lin;

        public ViewViewController()
        {
        }


        /// <summary>
        /// Is called after this controller's view was laid out.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
        }


        /// <summary>
        /// Requires lin to be created before assignment; each set adds another subview rather than
        /// replacing the previous one.
        /// </summary>
        public UIView ContentView {
            set {
                lin.AddSubview (value);
            }
        }


        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

            GlobalValues.GA.CheckGoogleAnalytics (GlobalValues.ViewController);
        }

    }
}
