/*
 * Lets an image be zoomed and panned inside a scroll view. When the image view reports a new
 * image, the image's aspect ratio, narrowed by the padding if one is set, is stored. The zoom
 * bounds are rebuilt and the view zooms so the image fits. After a zoom, drag or deceleration, the
 * scroll view and image view take the image's size and the content offset becomes LastTapPosition.
 * ResetZoom, the Frame setter and ZoomToLocation then work from that position. DoUnwireEvents,
 * also run on dispose, takes off the image and zoom handlers and the double-tap recognizer.
 */
using System;
using System.Linq;

using Foundation;
using UIKit;
using CoreGraphics;

using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Pelvedor.IOS")]
[assembly: InternalsVisibleTo("GaltaNor-Dev.IOS")]
[assembly: InternalsVisibleTo("GaltaNor.IOS")]


namespace Pelvedor
{
	internal partial class UIImageScrollView : UIScrollView, ICanUnwireEvents
	{
		UITapGestureRecognizer doubleTapRecognizer;
		UITapGestureRecognizer fallBackTapRecognizer;

		public DWImageView ImageView { get; [MethodImpl(MethodImplOptions.NoInlining)]
		private set; }

		public nfloat AspectRatio { get; [MethodImpl(MethodImplOptions.NoInlining)]
		private set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIImageScrollView () : base ()
		{
			Initialize ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIImageScrollView (IntPtr ptr) : base (ptr)
		{
			Initialize ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIImageScrollView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIImageScrollView (CGRect frame) : base (frame)
		{
			Initialize ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Initialize ()
		{
			ImageView = new DWImageView {ContentMode = UIViewContentMode.ScaleAspectFit, Alignment = DWAlignment.Left};

			this.AddSubview (ImageView);

			var temp = new UIView ();

			this.AddSubview (temp);

			// A finished double tap goes to 2x only when the view is below 2x and may reach it;
			// otherwise it resets, so with maximum 1.0 every double tap resets.
			doubleTapRecognizer = new UITapGestureRecognizer (delegate(UITapGestureRecognizer e) {

				if (e.State == UIGestureRecognizerState.Ended) {
					if (this.ZoomScale < 2f && this.MaximumZoomScale >= 2f) {
						this.SetZoomScale (2f, true);
					} else {
						ResetZoom ();
					}
				}}) {
					NumberOfTapsRequired = 2
			};

			// Fires OnDoubleTouchFallBack only after the image view's double tap has failed (see
			// WireEvents). OnImageChanged removes it once an image arrives.
			fallBackTapRecognizer = new UITapGestureRecognizer (e => {
				OnDoubleTouchFallBack (this, new EventArgs ());
			}) {
				NumberOfTapsRequired = 2,
			};
	

			WireEvents ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void WireEvents ()
		{
			ImageView.OnImageChanged += OnImageChanged;
			DidZoom += OnDidZoom;
			DraggingEnded += delegate {
				OnDidZoom (this, null);
			};

			ImageView.AddGestureRecognizer (doubleTapRecognizer);       
			fallBackTapRecognizer.RequireGestureRecognizerToFail (doubleTapRecognizer);

			ZoomingEnded += OnZoomingEnded;
			DecelerationEnded += OnDidZoom;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DoUnwireEvents ()
		{
			ImageView.OnImageChanged -= OnImageChanged;
			DidZoom -= OnDidZoom;

			ImageView.RemoveGestureRecognizer (doubleTapRecognizer);       

			ZoomingEnded -= OnZoomingEnded;
			DecelerationEnded -= OnDidZoom;

		}

		internal event EventHandler OnDoubleTouchFallBack;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnZoomingEnded (object sender, UIKit.ZoomingEndedEventArgs args)
		{
			OnDidZoom (this, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnImageChanged (object sender, bool hasImage)
		{

			if (hasImage) {
				var aspectRatio = ImageView.Image.Size.Width / ImageView.Image.Size.Height;

				// Container > 0.66667 (cause 4:6 is smalles aspect ratio)
				if (padding != null && ((Frame.Width) / (Frame.Height)) >= 0.6666667f) {
					// The ratio is taken after cutting the smaller padding side, less one, from
					// each edge: a 1000 by 500 image with 21 as that side gives 960 / 460, about
					// 2.09.
					var paddingMax = Math.Min (padding.Vertical, padding.Horizontal) - 1;
					if (Frame.Width >= Frame.Height)
						aspectRatio = (nfloat)((ImageView.Image.Size.Width - (paddingMax) * 2) / (ImageView.Image.Size.Height - (paddingMax) * 2));
										else 
						aspectRatio = (nfloat)((ImageView.Image.Size.Width - (paddingMax) * 2) / (ImageView.Image.Size.Height - (paddingMax) * 2));
				}

	
				// AspectRatio must be stored before ZoomToAspectRatio, which does nothing while it
				// is 0.
				this.AspectRatio = aspectRatio;

				ResetZoom ();

				ZoomToAspectRatio ();

				// Remove fallBackRecognizer
				RemoveGestureRecognizer (fallBackTapRecognizer);

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				DoUnwireEvents ();
			}
			base.Dispose (disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetZoom (float defaultZoomLevel = 1f)
		{
			ZoomLevel = defaultZoomLevel;
			CalculateZoomLevels ();

			// The position was just cleared, so in detail mode the check below always holds and
			// the zoom centres on the middle, e.g. (160, 240) in a 320 by 480 view.
			LastTapPosition = new CGPoint (00f, 00f);
			ContentInset = new UIEdgeInsets ();

			if (ViewMode == UIViewMode.Detail) {
				if (LastTapPosition.X == 0)
					LastTapPosition = new CGPoint (Bounds.Width / 2, Bounds.Height / 2);

				ZoomToLocation (LastTapPosition);
			} else {
				ZoomVolledigUit ();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CalculateZoomLevels ()
		{
			// Both scales use the largest of these eight sizes: 480 with a 960 by 640 image view
			// gives 0.5 and 0.75, so the minimum is 0.5 and the maximum 1.0.
			var scrollViewSize = new [] { Bounds.Size.Width, Bounds.Size.Height, Frame.Size.Width, Frame.Size.Height, Superview.Bounds.Size.Width, Superview.Bounds.Size.Height, Superview.Frame.Size.Width, Superview.Frame.Size.Height}.Max ();

			var widthScale = scrollViewSize / ImageView.Bounds.Width;
			var heightScale = scrollViewSize / ImageView.Bounds.Height;

			MinimumZoomScale = widthScale > heightScale ? heightScale : widthScale;
			MaximumZoomScale = MinimumZoomScale * 2;

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ZoomToLocation (CGPoint location, bool animated = false)
		{
			// Insets sized for half the image view come first. The zoom rect is frame-sized and
			// centred on the location: (400, 300) in a 320 by 480 frame gives (240, 60, 320, 480).
			this.AdjustContentInsetForZoomRectSize (new CGSize (ImageView.Frame.Size.Width / 2, ImageView.Frame.Size.Height / 2));

			this.ZoomToRect (new CGRect (location.X - Frame.Width / 2, location.Y - Frame.Height / 2, Frame.Width, Frame.Height), animated);

		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ZoomVolledigUit ()
		{
			this.AdjustContentInsetForZoomRectSize (new CGSize (ImageView.Frame.Size.Width / 2, ImageView.Frame.Size.Height / 2));
			
			ZoomedIn = false;
			
			SetZoomScale (MinimumZoomScale, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ZoomVolledigIn ()
		{
			SetZoomScale (MaximumZoomScale, true);
			ZoomedIn = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ZoomToZoomLevel ()
		{
			this.AdjustContentInsetForZoomRectSize (new CGSize (ImageView.Frame.Size.Width / 2, ImageView.Frame.Size.Height / 2));

			// A ZoomLevel of exactly 1 means the minimum scale from CalculateZoomLevels, not a
			// scale of 1.
			if (ZoomLevel == 1f) {
				ZoomVolledigUit ();
				return;
			}

			SetZoomScale (ZoomLevel, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ZoomToAspectRatio ()
		{
			// sanity
			if (AspectRatio == 0f)
				return;

			nfloat actualImageWidth = this.ImageView.Bounds.Width;
			nfloat actualImageHeight = this.ImageView.Bounds.Height;
			nfloat screenWidth = Bounds.Width;
			nfloat screenHeight = Bounds.Height;


			var containerRatio = Frame.Height / Frame.Width;

			nfloat widthScale;
			nfloat heightScale;
			nfloat scale;

			// The container is taller for its width than the image. With 320 by 480 bounds and a
			// 600 by 400 image view (ratio 1.5), the image shrinks by 0.533 to 320 by 213. The
			// scales are then 1 and 2.25, so the view zooms fully out.
			if (containerRatio > 1 / AspectRatio) {
				if (actualImageWidth > screenWidth || actualImageHeight > screenHeight) {
					var scaleWidth = (screenWidth / actualImageWidth);
					var scaleHeight = (screenHeight / actualImageHeight);
					scale = NMath.Min (scaleWidth, scaleHeight);
					actualImageWidth = actualImageWidth * scale;
					actualImageHeight = actualImageHeight * scale;
				}

				widthScale = screenWidth / actualImageWidth;
				heightScale = screenHeight / actualImageHeight;
			} else {
				// heightScale is 1 here, so the result is at most 1.
				nfloat divideFactor = 1;


				if (actualImageWidth > screenWidth)
					divideFactor = screenWidth / actualImageWidth;

	
				widthScale = screenWidth / ((actualImageWidth * screenHeight / actualImageHeight) * divideFactor);
				heightScale = screenHeight / screenHeight;
			}
			

			scale = NMath.Min (widthScale, heightScale);


			ZoomLevel = (float)scale;
	
			ZoomToZoomLevel ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDidZoom (object sender, EventArgs e)
		{
			if (ImageView.Image == null)
				return;

			var offsetX = (ImageView.LayoutPosition (NSLayoutAttribute.CenterX).Constant > 1) ? ImageView.LayoutPosition (NSLayoutAttribute.CenterX).Constant : 0;
			var offsetY = (ImageView.LayoutPosition (NSLayoutAttribute.CenterY).Constant > 1) ? ImageView.LayoutPosition (NSLayoutAttribute.CenterY).Constant : 0;

			// This runs the Frame override with the LastTapPosition from before this call, which
			// is only updated after it.
			this.Frame = new CGRect (offsetX, offsetY, ImageView.Image.Size.Width, ImageView.Image.Size.Height);
			ImageView.Frame = this.Frame;

			LastTapPosition = this.ContentOffset;

		}

		private bool fillOutHeight = false;

		/// <summary>
		/// Detail mode zooms around the last tap on reset; normal mode zooms fully out.
		/// </summary>
		public UIViewMode ViewMode { get; set; }

		/// <summary>
		/// Set only by ZoomVolledigIn and ZoomVolledigUit; a double tap to 2x leaves it unchanged.
		/// </summary>
		public bool ZoomedIn { get; private set; }

		/// <summary>
		/// When set, a new frame keeps the content around the last tap in view.
		/// </summary>
		public bool AutoAdjustInsetOnTransform { get; set; }

		/// <summary>
		/// Insets that let content of the given size be scrolled to the middle of the view, e.g. a
		/// 200 by 100 rect in a 320 by 480 view gives 60 at the sides and 190 at top and bottom.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void AdjustContentInsetForZoomRectSize (CGSize size)
		{
			var horizontal = NMath.Max (0, (Bounds.Width - size.Width) / 2);
			var vertical = NMath.Max (0, (Bounds.Height - size.Height) / 2);
			ContentInset = new UIEdgeInsets (vertical, horizontal, vertical, horizontal);
		}

		public float ZoomLevel {
			set;
			private get ;
		}

		public CGPoint LastTapPosition {
			set;
			private get;
		}


		public bool FillOutHeight {
			set {
				fillOutHeight = value;
			}
		}

		public override CGRect Frame {
			set {
				if (AutoAdjustInsetOnTransform) {
					// While base.Frame still holds the old height, a taller frame moves the offset
					// up by the height gained (400 to 500 subtracts 100); a shorter one leaves it.
					nfloat differenceHeight = (base.Frame.Height / 2) - (value.Height / 2);

					var contentOff = this.ContentOffset;
					contentOff.Y += (differenceHeight < 0) ? differenceHeight * 2 : 0;
	
					ContentOffset = contentOff;
	
				}


				base.Frame = value;

				if (AutoAdjustInsetOnTransform) {
					ZoomToLocation (LastTapPosition, true);
				}
			}
		}

		private DWPadding padding;
		public DWPadding Padding {
			set {
				// A null padding keeps the earlier one. These insets last until ResetZoom or a
				// zoom helper replaces ContentInset.
				if(value == null)
					return;

				padding = value;

				ContentInset = new UIEdgeInsets ((float)value.Top, (float)value.Left, (float)value.Bottom, (float)value.Right);
			}
		}
	}
}
