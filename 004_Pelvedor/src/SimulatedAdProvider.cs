/*
 * Stands in for an ad provider without showing ads: each lifecycle and build method returns at
 * once, and the only visible output is a gray banner-sized placeholder view. The view is made on
 * the first BannerView read and reused afterwards. Subscriptions to AdFailed and AdReceived are
 * collected in private delegate fields through explicit accessors.
 */
using System;
using UIKit;
using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// Preserve(AllMembers = true) tells the Xamarin linker to keep every member, so interface
    /// members reached only at runtime survive linking.
    /// </summary>
    [Preserve(AllMembers = true)]
    [PelvedorID("398d5b3f-9734-4b96-960f-90cdf1f4951c", "AdProvider")]
    internal class SimulatedAdProvider : IAdProvider
    {

        public string Name
        {
            get;
        }

        bool isValid;
        Action<string> _AdFailed;
        Action _AdReceived;

        UIView bannerView;

        /// <summary>
        /// A gray placeholder of banner size, made on first use, stands in for a real ad.
        /// </summary>
        public UIView BannerView
        {
            get
            {
                if (bannerView == null)
                {
                    // 320 by 50 points at the origin; every later read on this object returns this
                    // same view.
                    bannerView = new UIView(new CoreGraphics.CGRect(0, 0, 320, 50));
                    bannerView.BackgroundColor = UIColor.Gray;
                }
                return bannerView;
            }
        }

        internal bool IsValid
        {
            get { return isValid; }
            private set { isValid = value; }
        }

        /// <summary>
        /// Explicit accessors route subscriptions into the private fields, so raising these events
        /// means invoking _AdFailed or _AdReceived directly.
        /// </summary>
        public event Action<string> AdFailed
        {
            add { _AdFailed += value; }
            remove { _AdFailed -= value; }
        }

        public event Action AdReceived
        {
            add { _AdReceived += value; }
            remove { _AdReceived -= value; }
        }


        public void Initialize(PropertyBag settings)
        {
            return;
        }


        public void Shutdown()
        {
            return;
        }


        public void BuildInterstitial()
        {
            return;
        }

        /// <summary>
        /// Returns without calling inject or adreceived, so the host gets no view or notice through
        /// them; BuildAdCell does the same.
        /// </summary>
        public void BuildBanner(Action<UIView, UIViewController, Action> inject, Action adreceived, UIViewController host)
        {
            return;
        }

        public void BuildAdCell(Action<UIView, UITableViewCell, Action> inject, Action adreceived, UIViewController host, UITableViewCell cell)
        {
            return;
        }

        static readonly string[] blocksWithoutAds = {
            "FadeAlphaBlock",
            "RotateImageBlock",
            "RotateBlock",
            "MoveBlock",
            "ResizeBlock",
            "BounceBlock",
        };
    }
}
