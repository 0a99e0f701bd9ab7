using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
    /// <summary>
    /// A screen background: Load builds View for a frame and calls ready once the content is
    /// there; Appear and Disappear show and hide it;
    /// DoeAnimatie runs its slide animation.
    /// </summary>
    interface IBackgroundObject
    {
        UIView View { get; }
        void Load(CGRect rect, Action ready);
        void Appear(bool animated);
        void Disappear(bool animated, Action onGone);
        void DoeAnimatie();
    }
}
