/*
 * A button that hosts a DWImageView filling its bounds minus padding. The image is given either
 * directly as a UIImage or as a URL, which the image view loads using the content mode, activity
 * indicator flag and credential forwarded in SetImageUrl.
 */
using System;
using UIKit;
using System.Net;

namespace Pelvedor
{
  class DWImageButton : UIButton
  {

    protected override void Dispose (bool disposing)
    {
      // The image view is released only on an explicit dispose, never from the finalizer path.
      if (disposing) {
	if(imageView!=null)
		{
			imageView.Dispose ();
			imageView=null;
		}
	}
      base.Dispose (disposing);
    }
	public DWImageView DWImageView
		{
			get
			{
                return imageView;
			}
		}
		DWImageView imageView;
		
		bool showAcitivityIndicator;
		DWPadding padding;
		object dwTag;

		public bool ShowAcitivityIndicator
		{
			set
			{
                showAcitivityIndicator = value;
			}
		}

		public DWPadding Padding
		{
			set
			{
                padding = value;
			}
		}

		public Object DWTag
		{
			set
			{
				dwTag = value;
				// The value is also copied into Tag through an int cast, so it must be a boxed
				// int; null gives 0.
				Tag = (value != null) ? (int) value : 0;
			}
		}

		object imageSource;

		/// <summary>
		/// What the button shows: an image address (loaded) or an image.
		/// </summary>
		public object ImageSource
		{
			get { return imageSource; }
			set
			{
				imageSource = value;
				// Values that are neither an image nor a string are stored but leave the shown
				// image unchanged.
				if (value is UIImage)
					imageView.Image = (UIImage)value;
				else if (value is string)
					SetImageUrl ((string)value);
			}
		}

		/// <summary>
		/// The button's size; it keeps its place.
		/// </summary>
		public System.Drawing.SizeF Size
		{
			set { Frame = new CoreGraphics.CGRect (Frame.X, Frame.Y, value.Width, value.Height); }
		}

		public DWImageButton ()
		{
			Initialize ();
		}

		public DWImageButton (CoreGraphics.CGRect frame, CoreGraphics.CGSize maxImageSize)
		{
			Initialize ();
			// The request size is set before the frame is assigned.
			imageView.RequestSize = maxImageSize;
            Frame = frame;
		}

		void Initialize ()
		{
			imageView = new DWImageView ();
            AddSubview (imageView);
			padding = new DWPadding (0, 0, 0, 0);
		}

		public override void LayoutSubviews ()
		{
            // Padding insets the image view. For bounds of 100x50 with left and right padding of 5
            // and top and bottom padding of 2, the frame is (5, 2, 90, 46).
            imageView.Frame = new CoreGraphics.CGRect (padding.Left , padding.Top, Bounds.Width - padding.Left - padding.Right, Bounds.Height - padding.Top - padding.Bottom);
		}

         public void SetScaleFactor (UIImage image, CoreGraphics.CGSize size)
		{
            // The image is scaled here, and the size is kept as the image view's request size.
            imageView.Image = image.Scale (new CoreGraphics.CGSize (size.Width, size.Height));
            imageView.RequestSize = size;
        }

		public void SetImageUrl (string url)
		{
			SetImageUrl (url, UIViewContentMode.ScaleAspectFit, null);
		}

		public void SetImageUrl (string url, NetworkCredential credential)
		{
			SetImageUrl (url, UIViewContentMode.ScaleAspectFit, credential);
		}

		/// <summary>
		/// The two shorter overloads pass ScaleAspectFit, while calling this one with its defaults
		/// uses ScaleAspectFill.
		/// </summary>
		public void SetImageUrl (string url, UIViewContentMode contentMode = UIViewContentMode.ScaleAspectFill, 
			NetworkCredential credential = null)
		{
            imageView.ContentMode = contentMode;
            // The indicator flag is read at this moment, so ShowAcitivityIndicator must be set
            // before the URL.
            imageView.ShowActivityIndicator = showAcitivityIndicator;
            imageView.Credential = credential;
            // The URL is assigned last, after the mode, indicator and credential are in place.
            imageView.ImageUrl = url;
		}
        
    }

}
