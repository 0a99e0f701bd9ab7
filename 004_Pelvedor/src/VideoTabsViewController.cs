/*
 * A tab menu header controller for video items that adds only constructors and passes
 * ApplicationItem on to its base. PreInitializeWidget registers it as an item's controller.
 */
using System;
using UIKit;
using Pelvedor.New;

namespace Pelvedor {
	class VideoTabsViewController : TabMenuHeader
	{
        public VideoTabsViewController() : base () 
        {

        }                       
        public VideoTabsViewController(IntPtr ptr) : base (ptr) 
        {

        }

        public override ApplicationItem ApplicationItem {
            set { 
                base.ApplicationItem = value; 
            } 
        }

		internal static void PreInitializeWidget(ApplicationItem item)
		{
			item.ControllerType = typeof(VideoTabsViewController);
		}
	}
}
