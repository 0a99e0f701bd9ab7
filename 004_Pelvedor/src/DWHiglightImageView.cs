/*
 * Shows one image normally and switches to a second, hidden child image view while highlighted,
 * fading in whichever image comes into view. Turning the highlight on stores the current Image in
 * oldImage and clears it; turning it off puts the stored image back. Alignment is passed on to
 * both views, and layout keeps the child filling the bounds.
 */
using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    partial class DWHiglightImageView : DWImageView
    {
        /// <summary>
        /// Only the two-string constructor creates it; the native-handle constructor leaves it
        /// null, which is why LayoutSubviews and the Frame setter check for null.
        /// </summary>
        DWImageView highlightImage;
        UIImage oldImage = null;
        bool _highlighted = false;
        public DWHiglightImageView(IntPtr ptr) :
            base(ptr)
        {
        }
        public DWHiglightImageView(string imageId, string imageHighlighted)
        {
            ImageUrl = imageId;
            highlightImage = new DWImageView() { ImageUrl = imageHighlighted, Hidden = true };
            AddSubview(highlightImage);
        }
        public bool Highlighted
        {
            set
            {
                // Setting the same value again does nothing, so a second true cannot overwrite
                // oldImage with the already-cleared null Image.
                if (_highlighted != value)
                {
                    // Runs before _highlighted changes, so it still sees the old state and picks
                    // the view that is about to appear.
                    IntroduceAnimation();
                    if (value == true)
                    {
                        oldImage = Image;
                        Image = null;
                        highlightImage.Hidden = false;
                    }
                    else
                    {
                        Image = oldImage;
                        highlightImage.Hidden = true;
                    }
                    _highlighted = value;
                }
            }
        }

        /// <summary>
        /// The image that comes into view fades in over a fifth of a second.
        /// </summary>
        void IntroduceAnimation()
        {
            // Turning the highlight on (old state false) fades in the child; turning it off fades
            // in this view itself.
            UIView incoming = _highlighted ? (UIView)this : highlightImage;
            incoming.Alpha = 0f;
            UIView.Animate(0.2, () => incoming.Alpha = 1f);
        }

        internal override void SetAlignment(DWAlignment value)
        {
            base.SetAlignment(value);
            highlightImage.SetAlignment(value);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            if (highlightImage != null)
                highlightImage.Frame = Bounds;
        }

        public override CGRect Frame
        {
            set
            {
                base.Frame = value;
                if (highlightImage == null)
                    return;
                // When not highlighted, the base frame is set a second time; when highlighted, the
                // child also takes the given frame.
                if (!_highlighted)
                    base.Frame = value;
                else
                    highlightImage.Frame = value;
            }
        }
    }
}
