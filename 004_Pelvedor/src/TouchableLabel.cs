/*
 * A label that reports touches, plus a helper that highlights controls while they are touched.
 * TouchableLabel raises a start event when a touch begins; when the touch ends, it raises an end
 * event if the touch is still inside its frame and a cancel event otherwise. ControlHighlighter's
 * OnTouchStart and OnTouchCancelled match those events' handler shape. Highlighting tints
 * DWImageView backgrounds with a keyframe animation, turns labels white, switches image views to
 * their highlighted image and shows the highlight layers. Changes to layers and image views are
 * recorded in feedbackLayers and antiCGViews, so InternalRemoveHighLight can undo them and empty
 * the lists.
 */
using System;
using UIKit;
using CoreGraphics;
using System.Collections.Generic;
using CoreAnimation;
using Foundation;
using System.Linq;

namespace Pelvedor
{
    class TouchableLabel : UILabel
    {
        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        public event EventHandler OnTouchStart = delegate { };
        public event EventHandler OnTouchCancelled = delegate { };
        public event EventHandler OnTouchEnded = delegate { };

        /// <summary>
        /// Set on touch down and cleared when the touch ends or is cancelled, so each press raises
        /// at most one end-or-cancel event.
        /// </summary>
        bool touching = false;

        public TouchableLabel(CGRect rect) : base(rect)
        {
            Initialize();
        }

        public TouchableLabel()
        {
            Initialize();
        }

        public TouchableLabel(IntPtr ptr) : base(ptr)
        {
            Initialize();
        }

        void Initialize()
        {
            UserInteractionEnabled = true;
            // Only one touch is tracked at a time, since TouchesEnded reads a single touch from
            // the set.
            MultipleTouchEnabled = false;
        }

        public override void TouchesBegan(NSSet touches, UIEvent evt)
        {
            base.TouchesBegan(touches, evt);
            this.OnTouchStart(this, null);
            touching = true;
        }

        public override void TouchesMoved(NSSet touches, UIEvent evt)
        {
            base.TouchesMoved(touches, evt);
        }

        public override void TouchesCancelled(NSSet touches, UIEvent evt)
        {
            base.TouchesCancelled(touches, evt);

            if (touching)
            {
                this.OnTouchCancelled(this, null);
                touching = false;
            }
        }

        public override void TouchesEnded(NSSet touches, UIEvent evt)
        {
            base.TouchesEnded(touches, evt);

            // Without a superview there is no frame to test, so no end or cancel event is raised,
            // and touching stays true until a cancel.
            if (touching && this.Superview != null)
            {
                UITouch theTouch = touches.AnyObject as UITouch;
                CGPoint p = theTouch.LocationInView(this.Superview);

                // The location and Frame are both in the superview's coordinates. For example,
                // with a frame of (10,10,100,30), a lift at (50,20) is inside and raises the end
                // event, while a lift at (50,60) raises cancel.
                if (this.Frame.Contains(p))
                {
                    this.OnTouchEnded(this, null);
                }
                else
                {
                    this.OnTouchCancelled(this, null);
                }

                touching = false;
            }
        }
    }

    partial class ControlHighlighter
    {
        /// <summary>
        /// When true, highlighting works on the superviews of the given views instead of on the
        /// views themselves.
        /// </summary>
        bool inverted = false;
        public List<UIView> views = new List<UIView>();
        public List<CALayer> feedbackLayers = new List<CALayer>();
        public List<UIView> antiCGViews = new List<UIView>();

        UIColor highlightColor;
        UIColor highlightIconColor;

        static readonly UIColor HighlightTextColor = UIColor.White;
        static readonly UIColor MenuTextColor = UIColor.Black;

        /// <summary>
        /// Backdrop layers of the control; shown while a touch is down, hidden again when the
        /// highlight is removed.
        /// </summary>
        internal CALayer HighlightLayer { get; set; }
        internal CALayer TopHighlightLayer { get; set; }

        internal UIColor HighLightColor
        {
            set
            {
                // Setting one highlight colour clears the other, so at most one is set. With only
                // the icon colour set, highlights use white and FadeOutHighLight takes 10 seconds.
                highlightColor = value;
                highlightIconColor = null;
            }
        }
        internal UIColor HighLightIconColor
        {
            set
            {
                highlightIconColor = value;
                highlightColor = null;
            }
        }

        public ControlHighlighter(List<UIView> views, bool inverted = false)
        {
            this.inverted = inverted;
            this.views = views;
        }

        public ControlHighlighter(UIView view, bool inverted = false) : this(new List<UIView> { view }, inverted)
        {
        }

        public void OnTouchStart(object sender, EventArgs e)
        {
            AddHighlightColor((UIView)sender);
        }

        public void OnTouchCancelled(object sender, EventArgs e)
        {
            FadeOutHighLight();
        }

        void AddHighlightColor(UIView clickedOn)
        {
            // The clicked view and its superview keep their normal image; every other image view
            // that has a highlighted image switches to it.
            var theList = inverted ? views.Select(v => v.Superview).ToList() : views;
            var temp = clickedOn.Superview;
            theList?.Where(m => m != null).ToList().ForEach(view =>
            {
                if (view != clickedOn && view != temp)
                    AntiCG(view);
            });
            // White is the fallback backdrop colour when no highlight colour is set.
            theList?.Where(m => m != null).ToList().ForEach(view => InternalAddHighlight(view, clickedOn, highlightColor ?? UIColor.White));
            if (HighlightLayer != null)
                HighlightLayer.Opacity = 1f;
            if (TopHighlightLayer != null)
                TopHighlightLayer.Opacity = 1f;
        }

        public void AddHighlight(UIView clickedOn)
        {
            AddHighlightColor(clickedOn);
        }

        void AntiCG(UIView view)
        {
            // Only image views have a mask image: their highlighted image.
            var imageView = view as UIImageView;
            if (imageView == null)
                return;

            UIImage image = imageView.HighlightedImage;
            if (image != null)
            {
                imageView.Highlighted = true;
                antiCGViews.Add(view);
            }
        }

        void InternalAddHighlight(UIView view, UIView clickedOn, UIColor highlightColor)
        {
            var wrapped = view;

            // Only DWImageViews get a backdrop animation and are recorded in feedbackLayers. For
            // any other view, the text of the clicked view, or of the labels under it, turns white
            // instead.
            if (view is DWImageView)
            {
                CAKeyFrameAnimation animation = CAKeyFrameAnimation.FromKeyPath("backgroundColor");
                animation.SetValues(new[] {
                    UIColor.FromRGBA(0, 0, 0, 0).CGColor,
                    highlightColor.CGColor,
                });

                animation.KeyTimes = new NSNumber[] { 0f, 0.1f, 1f };

                view.Layer.AddAnimation(animation, "backgroundColor");

                feedbackLayers.Add(view.Layer);
            }
            else
            {
                if (clickedOn is UILabel)
                {
                    if (((UILabel)clickedOn).TextColor != HighlightTextColor)
                        ((UILabel)clickedOn).TextColor = HighlightTextColor;
                }
                else
                {
                    WalkOverView(clickedOn, clickedOn, true);
                }
            }
        }

        void ResetLabelHighlights()
        {
            foreach (var view in views)
            {
                // With an icon colour set, image views recorded in feedbackLayers are tinted black
                // again and labels are left as they are.
                if (highlightIconColor != null)
                {
                    foreach (var layer in feedbackLayers)
                    {
                        var imageView = views.OfType<DWImageView>().FirstOrDefault(v => v.Layer == layer);
                        if (imageView != null)
                            imageView.TintColor = MenuTextColor;
                    }
                    continue;
                }

                if (view is UILabel)
                {
                    var label = (UILabel)view;
                    if (label.TextColor != MenuTextColor)
                        label.TextColor = MenuTextColor;
                }
                else
                {
                    WalkOverView(view, view, false);
                }
            }
        }

        void InternalRemoveHighLight()
        {
            ResetLabelHighlights();

            // Feedback layers lose their highlight and fade, and the lists are emptied, so a second
            // call does nothing.
            foreach (var layer in feedbackLayers)
            {
                layer.RemoveAnimation("backgroundColor");
                layer.Opacity = 1f;
            }
            feedbackLayers.Clear();

            foreach (var view in antiCGViews)
            {
                ((UIImageView)view).Highlighted = false;
            }
            antiCGViews.Clear();

            if (HighlightLayer != null)
                HighlightLayer.Opacity = 0f;
            if (TopHighlightLayer != null)
                TopHighlightLayer.Opacity = 0f;
        }

        /// <summary>
        /// Gives every label under the view the highlight text colour, or the menu text colour
        /// when the highlight is taken away.
        /// </summary>
        void WalkOverView(UIView view, UIView clickedOn, bool highlight)
        {
            // Labels are recoloured and not searched further; any other view is searched
            // recursively, with clickedOn passed along unchanged.
            foreach (var subview in view.Subviews)
            {
                var label = subview as UILabel;
                if (label != null)
                    label.TextColor = highlight ? HighlightTextColor : MenuTextColor;
                else
                    WalkOverView(subview, clickedOn, highlight);
            }
        }

        public void RemoveHighLight()
        {
            InternalRemoveHighLight();
        }

        public void FadeOutHighLight()
        {
            Action completion = () =>
            {
                InternalRemoveHighLight();
            };
            // When no DWImageView was highlighted, nothing fades and nothing is undone, so label
            // colours stay until RemoveHighLight. Otherwise only the first feedback layer's
            // opacity is animated, and the full removal runs when that animation completes.
            if (feedbackLayers.Count > 0)
            {
                UIView.Animate(highlightColor == null ? 10f : 0.6f, () => feedbackLayers[0].Opacity = 0f, completion);
            }
        }
    }
}
