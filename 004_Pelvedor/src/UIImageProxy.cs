using System;
using System.Runtime.CompilerServices;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Stands in for an image that is still loading; callers get it at once and are told through
	/// Notify when the real image is ready.
	/// </summary>
	class UIImageProxy : UIImage
	{
		string imageId;
		bool isDefaultImage;
		ICacheRequest<string> request;
		Action<UIImage> loaded;
		Action<UIImage, ICacheRequest<string>> loadedWithRequest;
		UIView listener;


		public string ImageID { [MethodImpl(MethodImplOptions.NoInlining)] set { imageId = value; } }
		public bool IsDefaultImage { [MethodImpl(MethodImplOptions.NoInlining)] set { isDefaultImage = value; } }

		public ICacheRequest<string> Request
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The getter assigns this before the request is queued, so the proxy holds its
				// request before any result can arrive.
				request = value;
			}
		}


		/// <summary>
		/// Wraps the native handle of the given image, so the proxy first shows that image, which
		/// is the default image for the requested size.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIImageProxy(UIImage image) : base(image.Handle)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIImageProxy(nint ptr) : base(ptr)
		{
		}


		/// <summary>
		/// The view (an image view gets the image) and the callback told when the image is ready.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AttachListener(UIView listener, Action<UIImage> imageLoadCompleted = null)
		{
			this.listener = listener;
			loaded = imageLoadCompleted;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AttachListener(UIView listener, Action<UIImage, ICacheRequest<string>> imageLoadCompleted)
		{
			this.listener = listener;
			loadedWithRequest = imageLoadCompleted;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Detach()
		{
			listener = null;
			loaded = null;
			loadedWithRequest = null;
		}

		/// <summary>
		/// The request's file has arrived: its image (or the image made of it, when one is set) goes
		/// to the listener, on the main thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Notify()
		{
			var image = Image ?? (request == null || request.Result == null ? null : LoadFromData(Foundation.NSData.FromUrl(new Foundation.NSUrl(request.Result))));
			if (image == null)
				return;
			BeginInvokeOnMainThread(() =>
			{
				var imageView = listener as UIImageView;
				if (imageView != null)
					imageView.Image = image;
				if (loaded != null)
					loaded(image);
				if (loadedWithRequest != null)
					loadedWithRequest(image, request);
			});
		}

		/// <summary>
		/// A proxy without an image yet: the image is set (Image) once it has loaded.
		/// </summary>
		public UIImageProxy() : base()
		{
		}

		/// <summary>
		/// Whether the image has loaded.
		/// </summary>
		public ProxyState State { get; set; }

		/// <summary>
		/// The loaded image.
		/// </summary>
		public UIImage Image { get; set; }
	}
}
