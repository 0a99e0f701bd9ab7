using System;

using Pelvedor.DataModel;

using Foundation;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// One empty widget class carries the ids of several ad networks; each Widget attribute is
    /// paired with the PelvedorID after it.
    /// </summary>
    [Preserve(AllMembers = true)]
    [Widget("AdMob", 0, "systemview")]
    [PelvedorID("95B2FF87-0876-43F2-9888-26ECFB727483", "AdMob")]
    [Widget("InMobi", 0, "systemview")]
    [PelvedorID("A93BA69C-0C76-4E86-AD8D-0B406B9CA310", "InMobi")]
    [Widget("AmazonMobileAds", 0, "systemview")]
    [PelvedorID("016E32A0-0EEC-4149-BB96-32972C1EEB0F", "AmazonMobileAds")]
    [Widget("Swelen", 0, "systemview")]
    [PelvedorID("D6659776-A326-307A-06E4-BCDBF1FB2484", "Swelen")]
    [Widget("Smaato", 0, "systemview")]
    [PelvedorID("B8C2795D-2034-17DD-DF79-727CB2A2C372", "Smaato")]
    class AdViewController : WidgetBase
    {
        public AdViewController()
        {
        }

        /// <summary>
        /// This constructor is needed so the runtime can wrap an existing native instance.
        /// </summary>
        public AdViewController(IntPtr handle)
            : base(handle)
        {
        }
    }
}
