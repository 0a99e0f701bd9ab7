using System;

using UIKit;
using System.Drawing;

using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	class DWImageViewLayout: DWImageView, IDWLayout, ILayoutTemplateControl
	{
        bool wantWrapSize;
		DWLayoutParam layout;
	    IControlDataBinding dataBinder;
		object fixedContentFirst;
		UIImage imageToSize;
        public DWImageViewLayout(CGRect rect)
            : base(rect)
        {
            Wire.Do(
                OnClicked, ev => Touch.Tap.ScanStop += ev,
                ev => Touch.Tap.ScanStop -= ev, MakeImageClickable);
        }

		public DWImageViewLayout(IControlDataBinding dataBinding) : this(CGRect.Empty)
		{
            dataBinder = dataBinding;
		}

		public void MakeImageClickable()
		{
			this.AddOnClick (new UIView (CGRect.Empty),
                    OnClicked);
        }
        void OnClicked(object sender)
        {
            if (OnClick != null)
                OnClick.Invoke(this);
            else if (dataBinder != null && dataBinder.OriginalContent != null && OnClick == null)
                dataBinder.OriginalContent.OnClick();
        }

		public DWLayoutParam Layout { set { layout = value; SetNeedsLayout (); } }

		public IControlDataBinding Binding { set { dataBinder = value; } }

		public object Value { 
			set 
			{
				if (value != null)
				{
					if (value is UIImage)
					{
						SetImage (value as UIImage);
					}
					else if (value is string)
					{
						UpdateImage (value as string);
					}
					else
					{
						NSLog ("warning: TODO - support object types for DWImageView::Value {0}", value.GetType ());
					}
				}
				else
				{
                    SetImageNull();
				}
			}
		}

	    public override void DoUnwireEvents()
	    {
			imageToResizeNotifyFinished = false;
	        base.DoUnwireEvents();
	    }

        protected override void UpdateImage(string imageUrl)
        {
            // Keep the current frame as a fixed target when sizing is not wrap; otherwise an empty
            // rect marks wrap mode.
            fixedContentFirst = layout != null && layout.Control != null && !wantWrapSize ? layout.Control.Frame : CGRect.Empty;
            wantWrapSize = layout != null && layout.Control != null && wantWrapSize;
            // A known non-empty target frame needs a layout pass before the new image arrives.
            if (!wantWrapSize && fixedContentFirst is CGRect && !((CGRect) fixedContentFirst).IsEmpty)
                SetNeedsLayout();
            base.UpdateImage(imageUrl);
        }
        protected override void SetImageNull()
        {
            imageToResizeNotifyFinished = false;
            // Without an image there is no fixed target, so the next image is sized by wrapping.
            wantWrapSize = true;
            base.SetImageNull();
        }
        internal override void SetImage(UIImage image)
		{
			imageToResizeNotifyFinished = false;
			fixedContentFirst = layout != null && layout.Control != null && !wantWrapSize ? layout.Control.Frame : CGRect.Empty;
			// An empty captured frame switches this view to wrap sizing.
			wantWrapSize = fixedContentFirst is CGRect && ((CGRect)fixedContentFirst).IsEmpty;
			base.SetImage(image);
		}

		protected override void ClearImageToResize()
		{
			base.ClearImageToResize();
			imageToResizeNotifyFinished = false;			
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews ();
			// Only act once scaling reported completion, and only in wrap mode or when no fixed
			// frame is known.
			if (!imageToResizeNotifyFinished || fixedContentFirst == null || (!wantWrapSize && !((CGRect)fixedContentFirst).IsEmpty))
				return;
			// The flag is cleared before posting, so one completion yields one relayout and
			// notification.
			imageToResizeNotifyFinished = false;
			this.BeginInvokeOnMainThread(() =>
            {
                this.SetNeedsLayout(); NotifyFinished(); });
		}

		protected override void DoImageChanged(UIImage newImage, bool gotImage)
		{
			try
			{
				// No frame has been captured yet: reapply the theme without layout and route the
				// image through SetImage, which captures one.
				if (fixedContentFirst == null)
				{
					this.ApplyTheme(applyLayout: false);
					SetImage(this.Image);
					return;
				}
                fixedContentFirst = layout.Control != null && !wantWrapSize ? layout.Control.Frame : CGRect.Empty;
                wantWrapSize = fixedContentFirst is CGRect && ((CGRect)fixedContentFirst).IsEmpty;
				imageToResizeNotifyFinished = false;
                // A zero width or height would make the aspect ratio undefined, so nothing is
                // scaled.
                if (this.Image == null || this.Image.Size.Width == 0 || this.Image.Size.Height == 0)
                {
                    return;
                }
				var _size = default(System.Drawing.SizeF);
                if (layout.Control == null)
                {
					NSLogCallStackConditional("DoImageChanged requires layout.Control != null");
                    return;
                }
                if (wantWrapSize)
                {
                    // In wrap mode the image's own size supplies the width to height ratio.
                    _size = (System.Drawing.SizeF) this.Image.Size; // need a size to calc width/height ratio
                    _size = this.calcDesiredScalingSize(_size);
                }
                else
                {
					_size = (System.Drawing.SizeF) layout.Control.Frame.Size;
					_size = calcDesiredScalingSize (_size); // constrain it so it never is larger than known bounds
				}
                // Rejects images whose area times 9/20 exceeds 480000, for example 1200 by 900
                // gives 486000 and throws.
                if ((_size.Height * _size.Width * 9) / 20 > 480000)
                    throw new Exception("image is large!");
				if (((float)_size.Width > 0) && ((float)_size.Height > 0))
				{
					imageToSize = this.Image;
					var multi_screen_OK = UIScreen.MainScreen.Scale;
					var upper_limit = MaxScale * multi_screen_OK;
					// The factor includes the screen scale, so on a 2x screen the requested pixels
					// are doubled.
					var fac = multi_screen_OK * SizeToFit(ref _size, MaxImageCacheSize / 2, maxScaling: upper_limit);
					var id = CacheID.ScaledImageId();
					NonblockingScalingImageCache.Instance.RequestImageScaling(imageToSize, size: _size, imageID: id, factor: (float)fac,
						wantWrapSize: wantWrapSize,
						wrappedSize: imager =>
						{
                            var lp = layout;
                            // The layout may be cleared before the scaled image arrives; then the
                            // size is dropped.
                            if (lp == null) return;
                            lp.ClientSize = new AMSize (imager.Size);
						},
						notify: imager =>
						{
							if (fixedContentFirst is CGRect)
								imageToResizeNotifyFinished = true;
						}
						);
					SetImage(imager: img => ScaleToFill(img, wantWrapSize && ((CGRect)fixedContentFirst).IsEmpty ? _size : (SizeF) ((CGRect)fixedContentFirst).Size));
					SetAlignmentFromGravity(layout.ContentAlignment);
				}
			}
			finally
			{
				// Runs even after an early return, so the nearest sized ancestor outside a scroll
				// view gets a maximum size on every image change.
				var ltriple = this.TopMostParent<ILayoutTemplateControl>().SelectFromSuperViewTree(c => !(c is UIScrollView) && (c.DeclaredSize != null || c.EffectiveLayout != null) ? c : null);
				if (ltriple != null && ltriple.EffectiveLayout != null && default(AMSize).Equals(ltriple.DeclaredSize))
				{
					var scale = ltriple.DeclaredSize.Scale;
					ltriple.EffectiveLayout.MaxSize = new AMSize()
						{
							Width = scale.Width * this.TopMostParent<ILayoutTemplateControl>().DeclaredSize.Height / this.TopMostParent<ILayoutTemplateControl>().DeclaredSize.AspectRatio,
							Height = scale.Height * this.TopMostParent<ILayoutTemplateControl>().DeclaredSize.Width / this.TopMostParent<ILayoutTemplateControl>().DeclaredSize.AspectRatio.Inv()
						};
				}
			}
		}

        void OnRelayoutTick(object s, EventArgs e)
        {
            NSLog("warning OnRelayoutTick");
			// Unlike the other captures this stores null in wrap mode.
			fixedContentFirst = layout != null && layout.Control != null && !wantWrapSize ? layout.Control.Frame : (CGRect?) null;
			LayoutSubviews();
        }

        void StartRelayoutTimer()
        {
            DispatcherTimer.CreateTimer(TimeSpan.FromSeconds(0.2), OnRelayoutTick);
        }
	}
}
