using System;
using System.Drawing;
using System.Net;
using CoreGraphics;
using Foundation;
using UIKit;
using ObjCRuntime;
using System.Threading.Tasks;
using Pelvedor.Controls;

namespace Pelvedor
{
	public partial class DWImageView : UIImageView, ICanUnwireEvents
	{
		UIImage defaultImage;
		string imageUrl;
		string imageRequestUrl;
		bool touching;
		bool didFadeIn;
		bool shouldFadeIn;
		UIImageProxy proxy;
		UITapGestureRecognizer tapRecognizer;
		protected bool disposed;

		string defaultImageUrl;
		DWAlignment amScaleType;

		/// <summary>
		/// Draws the image in one colour: the image shown is made a template image in the tint
		/// colour.
		/// </summary>
		/// <summary>
		/// Takes the view out of sight.
		/// </summary>
		internal void HidePanel()
		{
			Hidden = true;
		}

		internal void Tint(UIColor tint)
		{
			TintColor = tint;
			if (Image != null)
				Image = Image.ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
		}
		internal DWAlignment AMScaleType {
			set {
				amScaleType = value;
			}
		}
		CGSize? requestSize;
		NetworkCredential credential;
		WebHeaderCollection webHeaderCollection;
		UIColor color;
		UIColor highlightedColor;
		bool showActivityIndicator;
		DWAlignment _alignment;
		internal DWAlignment Alignment {
			set {
				_alignment = value;
				SetAlignment (_alignment);
			} 
		}

		bool showDefaultImage;
		ImageChangedEventHandler OnImageChangedHandler;

		internal virtual void SetAlignment (DWAlignment value)
		{
			AMScaleType = value;
		}

		public string DefaultImageUrl {
			set {
				defaultImageUrl = value;
			}
		}
		protected virtual void ClearImageToResize ()
		{
		}
		/// <summary>
		/// Setting false marks the fade as already done, so it never runs; setting true only arms
		/// it. Neither flag is ever cleared here, so a later false does not cancel an earlier true.
		/// </summary>
		public bool FadeInAfterLoad {
			set {
				if (value == false)
					this.didFadeIn = true;
				else
					this.shouldFadeIn = true;
			}
		}

		public bool ShowDefaultImage {
			set {
				showDefaultImage = value;
			}
		}

		internal CGSize? RequestSize {
			set {
				requestSize = value;
			}
		}
		public string ImageUrl {
			set {
				// Null or empty clears the stored URL but neither cancels a running load nor
				// clears the shown image; use SetImageNull for that.
				if (String.IsNullOrEmpty (value)) {
					imageUrl = null;
				} else if (imageUrl != value) {
					imageUrl = value;
					// Rewrites the path so the request goes to a "large" variant: the first folder
					// is kept, the middle folders are dropped and "large" is put before the last
					// folder and file name. Only imageRequestUrl gets this rewrite; UpdateImage
					// gets the URL as it was given.
					var img = System.Text.RegularExpressions.Regex.Replace (imageUrl, @"(images/[\\]|[/\\][^/\\]+?)[/\\].+[/\\]([^/\\]+?[/\\][^/\\]+?)", "$1/large/$2");

					// The size must be set before ImageUrl, or the rewritten URL is not turned
					// into a thumbnail URL.
					if (requestSize != null)
						img = ImageUtil.GetSizeThumbURL (img, requestSize.Value.Width, requestSize.Value.Height);
					if (!String.IsNullOrEmpty (img))
						imageRequestUrl = img;
					var handler = ImageUrlChanged;
					if (handler != null) {
						ImageUrlChanged (this, EventArgs.Empty);
					}
					// Subscribers to ImageUrlChanged run before the load starts.
					UpdateImage (imageUrl);
				}
			}
		}

		public NetworkCredential Credential {
			set { credential = value; }
		}
		public WebHeaderCollection WebHeaderCollection {
			set {
				webHeaderCollection = value;
			}
		}

		public UIColor Color {
			set {
				color = value;
			}
		}

		public UIColor HighlightedColor {
			set {
				highlightedColor = value;
			}
		}

		public bool ShowActivityIndicator {
			set {
				if (showActivityIndicator != value) {
					showActivityIndicator = value;
					UpdateActivityIndicator ();
				}
			}
		}

		/// <summary>
		/// A new default image resets both fade flags, so an earlier FadeInAfterLoad(true) is
		/// undone and must be set again afterwards.
		/// </summary>
		public UIImage DefaultImage {
			set {
				if (defaultImage != value) {
					didFadeIn = false;
					shouldFadeIn = false;
				}
				defaultImage = value;
				SetImage (ImageChainMode.Low, defaultImage);
			}
		}

		EventHandler onClick;

		/// <summary>
		/// Assigning replaces any earlier handler; a handler makes the view take taps.
		/// </summary>
		public EventHandler OnClick {
			get { return onClick; }
			set {
				onClick = value;
				UpdateGestureRecognizer ();
			}
		}

		/// <summary>
		/// The app item a tap on this image opens.
		/// </summary>
		internal ApplicationItem AppItemContext { get; set; }

		/// <summary>
		/// Marks the image as one to be read for a QR code.
		/// </summary>
		internal bool FetchStrichcodeForQRCode { get; set; }

		private void UpdateGestureRecognizer()
		{
			if (OnClick != null) {
				if (this.tapRecognizer == null) {
					this.tapRecognizer = new UITapGestureRecognizer (
						(u) => {
							var state = u.State;
							switch (state) {
							case UIGestureRecognizerState.Began: break;
							case UIGestureRecognizerState.Cancelled: break;
							case UIGestureRecognizerState.Changed: break;
							// Toggling Enabled resets the recognizer before the click handler
							// runs.
							case UIGestureRecognizerState.Ended: {
									u.Enabled = false;
									u.Enabled = true;

									var handler = OnClick;
									if (handler != null)
										handler (this, EventArgs.Empty);
									break;
								}
							case UIGestureRecognizerState.Failed: break;
							case UIGestureRecognizerState.Possible: break;
							}
						});
					this.tapRecognizer.Delegate = new UIGestureRecognizerDelegate ();
					AddGestureRecognizer (tapRecognizer);
				}
				UserInteractionEnabled = true;
			} else if (tapRecognizer != null) {
				tapRecognizer.Enabled = false;
				tapRecognizer.Enabled = true;
			}
		}

		/// <summary>
		/// Adding a handler calls it at once with whether an image is already shown, so subscribers
		/// never miss the current state.
		/// </summary>
		internal event ImageChangedEventHandler OnImageChanged {
			add {
				OnImageChangedHandler += value;
				value (this, this.Image != null);
			}
			remove { OnImageChangedHandler -= value; }
		}

		internal event EventHandler ImageUrlChanged;

		public event EventHandler OnTouchStart;
		public event EventHandler OnTouchCancelled;
		public event EventHandler OnTouchEnded;

		public override void TouchesBegan (NSSet touches, UIEvent evt)
		{
			base.TouchesBegan (touches, evt);
			// Touch feedback only runs when an image is shown; with no image, no touch events are
			// raised.
			if (this.Image != null) {
				this.touching = true;
				this.Alpha = 0.5f;
				// Plain views redraw; colored backgrounds and large views switch to the
				// highlighted color instead, when one is set.
				if (!this.IsBackgroundColored () && !(this is DWImageViewLarge)) {
					SetNeedsDisplay ();
				} else if (this.highlightedColor != null) {
					this.BackgroundColor = highlightedColor;
				}
				var handler = OnTouchStart;
				if (handler != null) {
					handler (this, null);
				}
			}
		}

		public override void TouchesMoved (NSSet touches, UIEvent evt)
		{
			base.TouchesMoved (touches, evt);
		}

		public override void TouchesCancelled (NSSet touches, UIEvent evt)
		{
			base.TouchesCancelled (touches, evt);
			if (this.Image != null) {
				this.touching = false;
				this.Alpha = 1.0f;
				// Restores the configured color, or the app background when no color was set.
				this.BackgroundColor = this.color ?? Config.BACKGROUND_COLOR;
				var handler = OnTouchCancelled;
				if (handler != null) {
					handler (this, null);
				}
			}
		}

		public override void TouchesEnded (NSSet touches, UIEvent evt)
		{
			base.TouchesEnded (touches, evt);
			if (this.Image != null) {
				this.touching = false;
				this.Alpha = 1.0f;
				this.BackgroundColor = this.color ?? Config.BACKGROUND_COLOR;
				var handler = OnTouchEnded;
				if (handler != null) {
					handler (this, null);
				}
			}
		}

		public DWImageView () : base () { this.Initialize (); }
		public DWImageView (NSCoder coder) : base (coder) { this.Initialize (); }
		public DWImageView (IntPtr ptr) : base (ptr) { this.Initialize (); }
		public DWImageView (CGRect frame) : base (frame) { this.Initialize (); }
		public DWImageView (CGRect frame, string imageUrl) : base (frame) { this.Initialize (); ImageUrl = imageUrl; }

		/// <summary>
		/// An image view of the frame showing the image (of the bundle, else at the address), for
		/// the screen given.
		/// </summary>
		internal DWImageView (CGRect frame, string imageUrl, object widget) : base (frame)
		{
			this.Initialize ();
			var bundled = string.IsNullOrEmpty (imageUrl) ? null : UIImage.FromBundle (imageUrl);
			if (bundled != null)
				Image = bundled;
			else
				ImageUrl = imageUrl;
		}

		EventHandler touchUpInside;

		/// <summary>
		/// What a tap on the image does; set, the image takes taps.
		/// </summary>
		internal EventHandler TouchUpInside {
			get { return touchUpInside; }
			set {
				if (touchUpInside == null)
					AddGestureRecognizer (new UITapGestureRecognizer (() => touchUpInside?.Invoke (this, EventArgs.Empty)));
				touchUpInside = value;
				UserInteractionEnabled = true;
			}
		}

		/// <summary>
		/// The view takes the height given and the width its image has at that height.
		/// </summary>
		internal void ScaleImageToSize (nfloat height)
		{
			var size = Image == null || Image.Size.Height <= 0 ? new CGSize (height, height) : new CGSize (Image.Size.Width * height / Image.Size.Height, height);
			Frame = new CGRect (Frame.Location, size);
		}
		internal DWImageView (CMSListContent item) : base () { this.Initialize (); ImageUrl = item.ImageId; }
		/// <summary>
		/// A view that loads the image at once; onImageChanged hears of it before the load starts.
		/// </summary>
		internal DWImageView (string imageUrl, bool hideImageUntilLoaded, ImageChangedEventHandler onImageChanged) : base ()
		{
			this.Initialize ();
			HideImageUntilLoaded (hideImageUntilLoaded);
			if (onImageChanged != null)
				OnImageChanged += onImageChanged;
			ImageUrl = imageUrl;
		}

		/// <summary>
		/// The image already loaded for the path, or the file at that path; false when neither is
		/// there.
		/// </summary>
		internal static bool TryLoadImage (string imagePath, out UIImage image)
		{
			image = ImageUtil.GetCacheOrDefaultImage (imagePath);
			return image != null;
		}

		bool hideImageUntilLoaded;

		/// <summary>
		/// While set, the view stays hidden until an image has arrived.
		/// </summary>
		internal void HideImageUntilLoaded (bool hide)
		{
			hideImageUntilLoaded = hide;
			if (hide && this.Image == null)
				this.Hidden = true;
		}

		/// <summary>
		/// Loads the image in the size the view has on screen, in device pixels.
		/// </summary>
		internal void UpdateImageToAppropriateSize (string url)
		{
			var scale = UIScreen.MainScreen.Scale;
			if (Bounds.Width > 0 && Bounds.Height > 0)
				RequestSize = new CGSize (Bounds.Width * scale, Bounds.Height * scale);
			ImageUrl = url;
		}

		/// <summary>
		/// The constraint of the superview that places this view on the given attribute, or a
		/// zero constraint when it has none.
		/// </summary>
		internal NSLayoutConstraint LayoutPosition (NSLayoutAttribute attribute)
		{
			if (Superview != null) {
				foreach (var constraint in Superview.Constraints) {
					if (constraint.FirstItem == this && constraint.FirstAttribute == attribute)
						return constraint;
				}
			}
			return NSLayoutConstraint.Create (this, attribute, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, 0);
		}

		private void Initialize ()
		{ }

		protected virtual void SetImageNull ()
		{
			defaultImage = null;
			imageUrl = null;
			imageRequestUrl = null;
			didFadeIn = false;
			shouldFadeIn = false;

			CancelCurrentImage ();

			// With a default image in use, the clear is deferred by a task delay, so it happens
			// after the current call returns.
			if (!showDefaultImage) {
				InternalSetImage (null);
			} else {
				var shown = this.Image;
				Task.Delay (1).ContinueWith (_ => BeginInvokeOnMainThread (() => {
					if (this.Image == shown && imageUrl == null && defaultImage == null)
						InternalSetImage (null);
				}));
			}
		}

		protected virtual void UpdateImage (string imageUrl)
		{
			var imageToReturn = ImageUtil.GetThumb (imageUrl);
			if (defaultImage != null && imageUrl == null) {
				CancelCurrentImage ();
				defaultImage.GetDecoded ((i) => {
					InternalSetImage (i);
				});
			} else if (imageUrl != null) {
				if (imageToReturn != null) {
					InternalSetImage (imageToReturn);
				}
				try {
					LoadImage (imageUrl);
				} catch(Exception ex) {
					Debug.Error("AMDownloader error, possibly intitilaized too early: {0}", ex);
					Task.Delay (1000).ContinueWith (_ => LoadImage (imageUrl));
				}
			}
		}

		internal virtual void SetImage (UIImage image)
		{
			CancelCurrentImage ();
			InternalSetImage (image);
		}

		/// <summary>
		/// Skips the set when the image is the same object, which avoids a redundant change.
		/// </summary>
		void SetImageInternal (UIImage image)
		{
			if (tapRecognizer != null) {
				tapRecognizer.Enabled = false;
				tapRecognizer.Enabled = true;
			}
			if (image != this.Image)
				SetImageInternal (image, ImageChainMode.Single);
		}

		/// <summary>
		/// A low link never replaces an image of the high link already shown; the high link and a
		/// single image replace whatever is shown.
		/// </summary>
		internal void SetImage (ImageChainMode mode, UIImage image)
		{
			if (mode == ImageChainMode.Low && shownChainMode == ImageChainMode.High && this.Image != null)
				return;
			if (mode != ImageChainMode.Low)
				CancelCurrentImage ();
			SetImageInternal (image, mode);
		}

		ImageChainMode shownChainMode;
		UIActivityIndicatorView activityIndicator;

		/// <summary>
		/// Shows the image; the first image after an armed FadeInAfterLoad fades in once.
		/// </summary>
		void SetImageInternal (UIImage image, ImageChainMode mode)
		{
			shownChainMode = mode;
			if (hideImageUntilLoaded && image != null)
				this.Hidden = false;
			bool fade = shouldFadeIn && !didFadeIn && image != null;
			this.Image = image;
			if (fade) {
				didFadeIn = true;
				this.Alpha = 0;
				UIView.Animate (0.3, () => this.Alpha = 1);
			}
			UpdateActivityIndicator ();
			DoImageChanged (image, image != null);
		}

		/// <summary>
		/// The indicator spins in the middle while an asked image has not arrived yet.
		/// </summary>
		void UpdateActivityIndicator ()
		{
			bool busy = showActivityIndicator && imageUrl != null && (this.Image == null || this.Image == defaultImage);
			if (busy && activityIndicator == null) {
				activityIndicator = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.Gray) {
					Center = new CGPoint (Bounds.GetMidX (), Bounds.GetMidY ()),
					AutoresizingMask = UIViewAutoresizing.FlexibleMargins,
				};
				AddSubview (activityIndicator);
				activityIndicator.StartAnimating ();
			} else if (!busy && activityIndicator != null) {
				activityIndicator.StopAnimating ();
				activityIndicator.RemoveFromSuperview ();
				activityIndicator = null;
			}
		}

		/// <summary>
		/// Stops listening to the image still loading, so a late result no longer replaces what is
		/// shown.
		/// </summary>
		void CancelCurrentImage ()
		{
			if (proxy != null) {
				proxy.Detach ();
				proxy = null;
			}
		}

		/// <summary>
		/// A file on the device (e.g. the program's Images/QR.png) is read from its path; else asks
		/// the image cache for the image (the rewritten request URL when there is one); a
		/// cached image is shown at once, one still loading is shown when it arrives.
		/// </summary>
		internal void LoadImage (string url)
		{
			CancelCurrentImage ();
			var image = System.IO.File.Exists (url) ? ImageUtil.GetCacheOrDefaultImage (url) : AppDelegate.AppImageCache [imageRequestUrl ?? url];
			var loading = image as UIImageProxy;
			if (loading == null) {
				if (image != null)
					InternalSetImage (image);
				return;
			}
			proxy = loading;
			UpdateActivityIndicator ();
			loading.AttachListener (this, (i) => {
				if (proxy == loading)
					InternalSetImage (i);
			});
		}

		internal bool IsBackgroundColored ()
		{
			return this.BackgroundColor != null && this.BackgroundColor.ValueAlpha () > 0;
		}

		/// <summary>
		/// Lets go of what the view holds on to: the image still loading and the tap recognizer.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			CancelCurrentImage ();
			if (tapRecognizer != null) {
				RemoveGestureRecognizer (tapRecognizer);
				tapRecognizer = null;
			}
		}

		protected void InternalSetImage (UIImage image)
		{
			SetImageInternal (image);
		}

		protected virtual void DoImageChanged (UIImage newImage, bool gotImage)
		{
			if (OnImageChangedHandler != null)
				OnImageChangedHandler (this, gotImage);
		}

		internal void SetThumbAndNormalImage (string thumb, string normal)
		{
			SetImage (ImageChainMode.Low, ImageUtil.GetCacheOrDefaultImage (thumb));
			SetImage (ImageChainMode.High, ImageUtil.GetCacheOrDefaultImage (normal));
		}

		public virtual void DoUnwireEvents ()
		{
			ReleaseDesignerOutlets ();
		}

		protected override void Dispose (bool disposing)
		{
			if (disposed == false) {
				DoUnwireEvents ();
				disposed = true;
				base.Dispose (disposing);
			}
		}

		string id;

		/// <summary>
		/// The id of the app image shown; the image is read from the bundle, and a missing one shows
		/// nothing.
		/// </summary>
		internal string Id
		{
			get { return id; }
			set
			{
				id = value;
				Image = string.IsNullOrEmpty(value) ? null : UIImage.FromBundle(value);
			}
		}

		/// <summary>
		/// Shows the view from transparent to opaque over the given seconds.
		/// </summary>
		internal void FadeIn(float duration)
		{
			Alpha = 0;
			UIView.Animate(duration, () => Alpha = 1);
		}

		/// <summary>
		/// A view of the app's image of that name (a file beside the program), sized as given and
		/// fitted by the resize method; no image when the app has none of that name.
		/// </summary>
		internal DWImageView (string imageName, CGSize size, ResizeMethod resizeMethod, FadeOptions fadeOptions) : base (new CGRect (CGPoint.Empty, size))
		{
			this.Initialize ();
			ContentMode = resizeMethod == ResizeMethod.Fill ? UIViewContentMode.ScaleToFill : UIViewContentMode.ScaleAspectFit;
			FadeInAfterLoad = fadeOptions == FadeOptions.Always;
			Image = string.IsNullOrEmpty (imageName) ? null : UIImage.FromBundle (imageName);
		}

		internal DWImageView (string imageName, CGSize size, FadeOptions fadeOptions) : this (imageName, size, ResizeMethod.Fit, fadeOptions)
		{
		}

		internal DWImageView (string imageName, ResizeMethod resizeMethod = ResizeMethod.Fit) : this (imageName, CGSize.Empty, resizeMethod, FadeOptions.Always)
		{
		}

		/// <summary>
		/// The colour of the widget the view belongs to, as hex (e.g. "FF0000").
		/// </summary>
		internal string WidgetColor { get; set; }

		/// <summary>
		/// Shows the image at the URL, or the bundle's image of the name; the parameters' default image until it is loaded.
		/// </summary>
		internal void SetImageWithUrl (string url, ImageLoaderParameters parameters)
		{
			if (parameters != null && parameters.DefaultImage != null && Image == null)
				Image = parameters.DefaultImage;
			var bundled = string.IsNullOrEmpty (url) || url.Contains ("://") ? null : UIImage.FromBundle (url);
			if (bundled != null)
				SetImage (bundled);
			else
				ImageUrl = url;
		}

		/// <summary>
		/// Shows the package's image: at its bounds' web location when it has one (a file is read at
		/// once), else the bundle's image of its name.
		/// </summary>
		internal DWImageView (string imageName, ItemBounds bounds) : base ()
		{
			this.Initialize ();
			var location = bounds != null && !string.IsNullOrEmpty (bounds.WebLocation) ? bounds.WebLocation : imageName;
			Uri uri;
			if (Uri.TryCreate (location, UriKind.Absolute, out uri) && uri.IsFile) {
				var image = UIImage.FromFile (uri.LocalPath);
				if (image != null)
					SetImage (image);
			} else {
				SetImageWithUrl (location, null);
			}
		}

		/// <summary>
		/// The view this image is shown in (e.g. the scanner overlay's laser container).
		/// </summary>
		internal UIView CurrentView { get; set; }

		public DWImageView (CGRect frame, UIImage image) : base (frame) { this.Initialize (); Image = image; }

		/// <summary>
		/// Lets go of the image shown and the address it came from.
		/// </summary>
		internal void ClearImages ()
		{
			Image = null;
			imageUrl = null;
		}

		/// <summary>
		/// Shows the image at the address, as ImageUrl does.
		/// </summary>
		internal void AssignImageByWay (string url)
		{
			ImageUrl = url;
		}

		/// <summary>
		/// The size of the image shown; empty without one.
		/// </summary>
		internal CGSize Size
		{
			get { return Image != null ? Image.Size : CGSize.Empty; }
			set { Frame = new CGRect (Frame.Location, value); }
		}

		/// <summary>
		/// Whether the image is scaled to the image cell it is in.
		/// </summary>
		internal bool RelativeToImageCell { get; set; }

		/// <summary>
		/// Where the image sits across the cell, 0 left to 1 right.
		/// </summary>
		internal nfloat RelativeImageHorizontal { get; set; }

		/// <summary>
		/// Where the image sits down the cell, 0 top to 1 bottom.
		/// </summary>
		internal nfloat RelativeImageVertical { get; set; }

		ImageChangedEventHandler imageLoaded;

		/// <summary>
		/// Called when an image has been loaded into the view (with whether it is not the default
		/// image); set to null to stop.
		/// </summary>
		internal ImageChangedEventHandler ImageLoaded {
			get { return imageLoaded; }
			set {
				if (imageLoaded != null)
					OnImageChangedHandler -= imageLoaded;
				imageLoaded = value;
				if (value != null)
					OnImageChangedHandler += value;
			}
		}

		/// <summary>
		/// The view itself, where its image is shown.
		/// </summary>
		internal UIImageView ImageView {
			get { return this; }
		}

		/// <summary>
		/// Whether the view takes the size of its image, and whether the image is scaled to fill it.
		/// </summary>
		internal bool ResizeIfNeeded { get; set; }

		internal bool ScaleImage {
			get { return ContentMode == UIViewContentMode.ScaleAspectFill; }
			set { ContentMode = value ? UIViewContentMode.ScaleAspectFill : UIViewContentMode.ScaleToFill; }
		}

		internal nfloat Width {
			get { return Frame.Width; }
		}

		internal nfloat LayerCornerRadius {
			get { return Layer.CornerRadius; }
			set { Layer.CornerRadius = value; ClipsToBounds = value > 0; }
		}

		internal nfloat Top {
			get { return Frame.Y; }
			set { Frame = new CGRect (Frame.X, value, Frame.Width, Frame.Height); }
		}

		/// <summary>
		/// Loads the image at the address off the UI thread; back on the main thread, while
		/// stillWanted says so, it is shown scaled to fill the view given (an image of zero width
		/// or height gives an infinite scale). A failed load or decode leaves the view as it is.
		/// </summary>
		internal void LoadScaledToFill (string address, UIView fill, Func<bool> stillWanted)
		{
			var url = NSUrl.FromString (address);
			Task.Run (() => {
				// NSData.FromUrl loads synchronously on the calling thread.
				var data = url == null ? null : NSData.FromUrl (url);
				InvokeOnMainThread (() => {
					if (data == null || !stillWanted ())
						return;
					var loaded = UIImage.LoadFromData (data);
					if (loaded == null)
						return;
					Image = loaded;
					Transform = CGAffineTransform.MakeScale (fill.Frame.Width / loaded.Size.Width, fill.Bounds.Height / loaded.Size.Height);
				});
			});
		}
	}
}
