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
            MakeImageClickable();
        }

		public DWImageViewLayout(IControlDataBinding dataBinding) : this(CGRect.Empty)
		{
            dataBinder = dataBinding;
		}

		public DWImageViewLayout() : this(CGRect.Empty)
		{
			OnImageChanged += (sender, hasImage) =>
			{
				if (hasImage && Image != null && DidMeasureBounds != null)
					DidMeasureBounds(new System.Drawing.SizeF((float)Image.Size.Width, (float)Image.Size.Height));
			};
		}

		/// <summary>
		/// The largest size the image takes; it is also the size it is given by default.
		/// </summary>
		public System.Drawing.SizeF MaximumSize { get; set; }

		public System.Drawing.SizeF DefaultSize { get { return MaximumSize; } }

		/// <summary>
		/// Raised with the size of an image once it is shown.
		/// </summary>
		public event Action<System.Drawing.SizeF> DidMeasureBounds;

		/// <summary>
		/// Shows the image at the address the getter gives ("url").
		/// </summary>
		public void Bind(string name, Func<object> value)
		{
			if (name == "url")
				ImageUrl = value() as string;
		}

		public override CGSize SizeThatFits(CGSize size)
		{
			return MaximumSize.IsEmpty ? base.SizeThatFits(size) : (CGSize)MaximumSize;
		}

		public void MakeImageClickable()
		{
			UserInteractionEnabled = true;
			AddGestureRecognizer (new UITapGestureRecognizer (() => OnClicked (this)));
        }
        void OnClicked(object sender)
        {
            if (OnClick != null)
                OnClick.Invoke(this, EventArgs.Empty);
            else if (dataBinder != null && dataBinder.Value is Action && OnClick == null)
                ((Action)dataBinder.Value)();
        }

		public DWLayoutParam Layout { get { return layout; } set { layout = value; SetNeedsLayout (); } }

		/// <summary>
		/// The image declares no size of its own; its layout gives it one.
		/// </summary>
		public AMSize? DeclaredSize => null;

		/// <summary>
		/// Set once the image was sized for the layout; the next layout pass reports it.
		/// </summary>
		bool imageToResizeNotifyFinished;

		/// <summary>
		/// Raised after the image was sized and laid out.
		/// </summary>
		internal event EventHandler ImageResized;

		void NotifyFinished ()
		{
			ImageResized?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>
		/// Redraws the image in the current theme; with applyLayout the view is laid out again too.
		/// </summary>
		void ApplyTheme (bool applyLayout)
		{
			SetNeedsDisplay ();
			if (applyLayout)
				SetNeedsLayout ();
		}

		/// <summary>
		/// Fits the size within the width the view may take, keeping its aspect ratio.
		/// </summary>
		System.Drawing.SizeF calcDesiredScalingSize (System.Drawing.SizeF size)
		{
			var maxWidth = (float)(Superview != null && Superview.Bounds.Width > 0 ? Superview.Bounds.Width : UIScreen.MainScreen.Bounds.Width);
			if (size.Width <= maxWidth || size.Width <= 0)
				return size;
			return new System.Drawing.SizeF (maxWidth, size.Height * maxWidth / size.Width);
		}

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
						Debug.Log (string.Format ("warning: TODO - support object types for DWImageView::Value {0}", value.GetType ()));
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
                fixedContentFirst = layout != null && layout.Control != null && !wantWrapSize ? layout.Control.Frame : CGRect.Empty;
                wantWrapSize = fixedContentFirst is CGRect && ((CGRect)fixedContentFirst).IsEmpty;
				imageToResizeNotifyFinished = false;
                // A zero width or height would make the aspect ratio undefined, so nothing is
                // scaled.
                if (this.Image == null || this.Image.Size.Width == 0 || this.Image.Size.Height == 0)
                {
                    return;
                }
				var _size = default(System.Drawing.SizeF);
                if (layout == null || layout.Control == null)
                {
					Debug.Log("DoImageChanged requires layout.Control != null");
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
					// The image is shown at the computed size; in wrap mode the layout takes that
					// size as its client size.
					if (wantWrapSize)
						layout.ClientSize = new AMSize (_size);
					if (fixedContentFirst is CGRect)
						imageToResizeNotifyFinished = true;
					SetAlignment (layout.ContentAlignment);
					SetNeedsLayout ();
				}
			}
			finally
			{
				// Runs even after an early return, so the nearest sized ancestor outside a scroll
				// view is laid out again on every image change.
				for (var ancestor = Superview; ancestor != null && !(ancestor is UIScrollView); ancestor = ancestor.Superview)
				{
					if (ancestor is IDWLayout)
					{
						ancestor.SetNeedsLayout ();
						break;
					}
				}
			}
		}

        void OnRelayoutTick(object s, EventArgs e)
        {
            Debug.Log("warning OnRelayoutTick");
			// Unlike the other captures this stores null in wrap mode.
			fixedContentFirst = layout != null && layout.Control != null && !wantWrapSize ? layout.Control.Frame : (CGRect?) null;
			LayoutSubviews();
        }

        void StartRelayoutTimer()
        {
            NSTimer.CreateScheduledTimer(0.2, false, timer => OnRelayoutTick(timer, EventArgs.Empty));
        }
	}
}
