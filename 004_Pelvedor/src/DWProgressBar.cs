/*
 * A progress bar drawn as an image view inside a bordered, rounded container, where the image's
 * width shows progress between a minimum and a maximum (0 and 1 by default). The Progress setter
 * clamps the value, and LayoutSubviews fits the container inside the border and sizes the image to
 * the normalized fraction of the container's width. When VoiceOver is running, the image instead
 * fills the container and its opacity carries the progress. The three-argument constructor also
 * places a background image under the progress image.
 */
using System;
using CoreGraphics;
using UIKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class DWProgressBar : UIView
	{
		UIView containerView;
		UIImageView progressView;

		float progress;
		float minimumValue;
		float maximumValue;
		bool masksToBounds;
		UIColor borderColor;
		float borderWidth;
		float cornerRadius;

		public float MinimumValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				minimumValue = value;
			}
		}

		public float MaximumValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				maximumValue = value;
			}
		}

		public float Progress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

				progress = value;

				// Clamps into the range from minimum to maximum; for example, with the default 0
				// to 1, a value of 1.3 is stored as 1.
				if (progress > maximumValue)
					progress = maximumValue;
				else if (progress < minimumValue)
					progress = minimumValue;

				SetNeedsLayout();
			}
		}

		public float NormalizedProgress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The fraction of the range covered; for example, minimum 10, maximum 20 and
				// progress 15 give 0.5.
				return (progress - minimumValue) / (maximumValue - minimumValue);
			}
		}

		public bool MasksToBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return masksToBounds;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				masksToBounds = value;
				Layer.MasksToBounds = value;
				containerView.Layer.MasksToBounds = value;
				progressView.Layer.MasksToBounds = value;
			}
		}

		public UIColor BorderColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				borderColor = value;
				Layer.BorderColor = value?.CGColor;
			}
		}

		public float BorderWidth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				borderWidth = value;
				Layer.BorderWidth = value;
				SetNeedsLayout();
			}
		}

		public float CornerRadius
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				cornerRadius = value;
				Layer.CornerRadius = value;
				// The container's radius here includes the border width, but LayoutSubviews later
				// resets it to cornerRadius alone.
				containerView.Layer.CornerRadius = value + borderWidth;
				progressView.Layer.CornerRadius = value;
				SetNeedsLayout();
			}
		}

		public UIView ContainerView
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return containerView;
			}
		}

		public UIImage ProgressImage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				progressView.Image = value;
                // Under VoiceOver, the opacity is set to the raw progress while the layout runs
                // and then restored to its previous value.
                if (UIAccessibility.IsVoiceOverRunning)
                {
					var alpha = progressView.Layer.Opacity;
					progressView.Layer.Opacity = progress;
					LayoutSubviews();
					progressView.Layer.Opacity = alpha;
                }
			}
		}

		public DWProgressBar() : this(CGRect.Empty, null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWProgressBar(CGRect frame, UIImage progressImage) : base(frame)
		{
			minimumValue = 0;
			maximumValue = 1;

			masksToBounds = true;
			borderWidth = 0;

			borderColor = UIColor.Black;
			BackgroundColor = UIColor.Clear;

			ClipsToBounds = true;
			Layer.BackgroundColor = UIColor.White.CGColor;

			// The 1-point height is only a starting frame; LayoutSubviews replaces it with the
			// area inside the border.
			containerView = new UIView(new CGRect(0, 0, Bounds.Width, 1.0f))
			{
				ClipsToBounds = true					
			};
			AddSubview(containerView);

			progressView = new UIImageView(new CGRect(0, 0, 0, 1.0f))
			{
				ClipsToBounds = true,
				Image = progressImage
			};
			containerView.AddSubview(progressView);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWProgressBar(CGRect frame, UIImage progressImage, UIImage backgroundImage) : base(frame)
		{
			this.minimumValue = 0;
			this.maximumValue = 1;

			this.masksToBounds = true;
			this.borderWidth = 0;

			this.borderColor = UIColor.Black;
			this.BackgroundColor = UIColor.White;

			this.ClipsToBounds = true;

			this.containerView = new UIView(new CGRect(0, 0, this.Bounds.Width, 1.0f));
			this.containerView.ClipsToBounds = true;
			AddSubview(containerView);

			// Sized from the container's 1-point-tall starting frame; the flexible autoresizing
			// mask makes it follow the container when LayoutSubviews resizes it.
			UIImageView backgroundImageView = new UIImageView(new CGRect(0, 0, containerView.Bounds.Width, containerView.Bounds.Height));
			backgroundImageView.ClipsToBounds = true;
			backgroundImageView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
			backgroundImageView.Image = backgroundImage;

            if (UIAccessibility.IsVoiceOverRunning)
            {
				var alpha = backgroundImageView.Layer.Opacity;
				backgroundImageView.Layer.Opacity = 0f;
				containerView.AddSubview(backgroundImageView);
				backgroundImageView.Layer.Opacity = alpha;
            }
            else
            {
				containerView.AddSubview(backgroundImageView);
            }

			this.progressView = new UIImageView(new CGRect(0, 0, 0, 1.0f));
			this.progressView.ClipsToBounds = true;
			this.progressView.Image = progressImage;

            if (UIAccessibility.IsVoiceOverRunning)
            {
                progressView.AccessibilityTraits = UIAccessibilityTrait.Adjustable;
            }

			containerView.AddSubview(progressView);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

			// The inner area excludes the border on both sides; for example, bounds of 200×20 with
			// a 2-point border give a 196×16 container at (2,2).
			var innerWidth = Bounds.Width - borderWidth * 2f;
			var innerHeight = Bounds.Height - borderWidth * 2f;

			containerView.Frame = new CGRect(borderWidth, borderWidth, innerWidth, innerHeight);
			containerView.Layer.CornerRadius = cornerRadius;

			if (UIAccessibility.IsVoiceOverRunning) {
				progressView.Frame = new CGRect(0, 0, innerWidth, innerHeight);
				progressView.Layer.CornerRadius = cornerRadius;

				// Here opacity, not width, carries the progress, so with the default 0 to 1 range
				// a value of 0.25 gives a full-width bar at a quarter opacity.
				progressView.Layer.Opacity = progress;
			} else {

				// Progress 0 gets an empty, rounded image.
				if (progress == 0.0f) {
					progressView.Frame = new CGRect(0, 0, 0, innerHeight);
					progressView.Layer.CornerRadius = cornerRadius;
				} else if (progress == maximumValue) {
					// At exactly the maximum, the image fills the container with square corners.
					progressView.Frame = new CGRect(0, 0, containerView.Bounds.Width, containerView.Bounds.Height);
					progressView.Layer.CornerRadius = 0;
				} else if (progress >= minimumValue) {
					// Between the two ends, the width is the container width times
					// NormalizedProgress; for example, 196 × 0.25 gives 49 points.
					progressView.Frame = new CGRect(0, 0, (float)containerView.Bounds.Width * NormalizedProgress, containerView.Bounds.Height);
					progressView.Layer.CornerRadius = 0;
				}
			}
		}
	}

}
