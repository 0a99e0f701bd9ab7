using System;
using System.Net;
using System.Text.RegularExpressions;
using Foundation;
using UIKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal partial class ImageHandler
	{
		readonly System.Collections.Generic.Dictionary<string, UIImage> localImages = new System.Collections.Generic.Dictionary<string, UIImage>();

		/// <summary>
		/// Keeps an image the app received (e.g. uploaded or downloaded) under its key; the
		/// image is made from data when none is given.
		/// </summary>
		internal void AddImage(string key, byte[] data, UIImage image)
		{
			if (image == null && data != null)
				image = UIImage.LoadFromData(NSData.FromArray(data));
			lock (localImages)
				localImages[key] = image;
		}

		internal UIImage GetLocalImage(string key)
		{
			UIImage image;
			lock (localImages)
				return localImages.TryGetValue(key, out image) ? image : null;
		}

		/// <summary>
		/// A name that is a resource id of the server (a Guid) rather than a url or a file.
		/// </summary>
		static bool HasWebResource(string name)
		{
			Guid id;
			return !string.IsNullOrEmpty(name) && Guid.TryParse(name, out id);
		}

		/// <summary>
		/// The image shown while an image of the given size loads: the bundle's "DefaultImage",
		/// else a blank image of the size.
		/// </summary>
		static UIImage DefaultImage(ImageRequestSize size)
		{
			var side = size == ImageRequestSize.Mobile ? 320 : 1024;
			return UIImage.FromBundle("DefaultImage") ?? new UIImage(new CoreGraphics.CGSize(side, side));
		}

		//see if a web url is a file request
		static Regex guidAndColor = new Regex("^https?://(?<filename>([0-9]+))[?](colorId=(?<imageid>([0-9A-Fa-f]+))[&])");

		//see if a simple url is a file request
		static Regex guidAndSize = new Regex("^https?://(?<filename>([0-9]+))[?](sizeId=(?<imageid>([0-9]+))[&])");

		//answer whether the given url is a file request
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ReverseMatch(string url, out string filename, out string imageid)
		{
			// Both outputs start as null, so a url that matches neither pattern leaves the caller
			// with null filename and imageid.
			filename = imageid = null;

			// The colour pattern is tried first; the size pattern is only consulted when the
			// colour pattern finds nothing.
			var match = guidAndColor.Match(url);
			if (match.Length == 0)
				match = guidAndSize.Match(url);

			// A zero-length match means neither pattern applied, and the outputs stay null.
			if (match.Length > 0)
			{
				filename = match.Groups["filename"].Value;
				imageid = match.Groups["imageid"].Value;
			}
		}

		//evict this file from the cache, removing requests and such like - see what color, size, webs headers were used for this file request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveImageFromCacheByUrl(string urlName, string color = null, ImageRequestSize size = ImageRequestSize.Mobile, WebHeaderCollection webHeaders = null)
		{
			// The key mirrors the request path: a colour, when given, replaces the size segment
			// entirely.
			string url;
			if (string.IsNullOrEmpty(color))
			{
				url = $"/Pelvedor/Runtime/Requests/APP_ID_PLACEHOLDER/1/Sizes/{(int)size}/Images/{urlName}";
			}
			else
			{
				url = $"/Pelvedor/Runtime/Requests/APP_ID_PLACEHOLDER/1/Colors/{color}/Images/{urlName}";
			}

			// The request is always built with the Mobile size, whatever size was passed, so
			// removal targets the same key the getter creates.
			var r = new CacheGetRequest<string>("DWIOmageCache", ImageRequestSize.Mobile, url, webHeaders);

			CacheManager.Requests.RemoveImageRequest(r);
		}

		//return a generic request for this file with no color
		public UIImage this[string name]
		{
			// Names that HasWebResource accepts are wrapped in the download url; other names pass
			// through unchanged.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this[(HasWebResource(name) ? LaunchHelper.PortalUrl + "ImageDownload?id=" + name : name), default(string), ImageRequestSize.Mobile, null]; }
		}

		//return a generic request for this file with just size
		public UIImage this[string name, ImageRequestSize size]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this[(HasWebResource(name) ? LaunchHelper.PortalUrl + "ImageDownload?id=" + name : name), default(string), size, null]; }
		}

		//return a generic request with just a texcolor
		public UIImage this[string name, string color]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this[(HasWebResource(name) ? LaunchHelper.PortalUrl + "ImageDownload?id=" + name : name), color, ImageRequestSize.Mobile, null]; }
		}

		//return a generic request with just an texcolor
		public UIImage this[string name, UIColor color]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Alpha is read but dropped; only red, green and blue form the colour key.
				nfloat red, green, blue, alpha;
				color.GetRGBA(out red, out green, out blue, out alpha);
				// Each channel is scaled to 0-255 and written as two hex digits, so pure red
				// becomes "ff0000". The cast truncates, so 0.5 gives 127 (7f).
				return this[
					(HasWebResource(name) ? LaunchHelper.PortalUrl + "ImageDownload?id=" + name : name),
					String.Format("{0:x2}{1:x2}{2:x2}", (int)(red * 255), (int)(green * 255), (int)(blue * 255)),
					ImageRequestSize.Mobile
				];
			}
		}

		//return a generic request with a size and colo
		public UIImage this[string name, string color, ImageRequestSize size]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this[(HasWebResource(name) ? LaunchHelper.PortalUrl + "ImageDownload?id=" + name : name), color, size, null]; }
		}

		//return a generic request with a color and size
		public UIImage this[string name, UIColor color, ImageRequestSize size]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				nfloat red, green, blue, alpha;
				color.GetRGBA(out red, out green, out blue, out alpha);
				return this[
					(HasWebResource(name) ? LaunchHelper.PortalUrl + "ImageDownload?id=" + name : name),
					String.Format("{0:x2}{1:x2}{2:x2}", (int)(red * 255), (int)(green * 255), (int)(blue * 255)),
					size
				];
			}
		}

		//name is the file name
		//color refers to the original color optionally provided in the uri. it's used to compare color matches
		//size refers to the cache size to fetch
		//webheaders are used for authentication
		public UIImage this[string name, string color, ImageRequestSize size, WebHeaderCollection webHeaders]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				string filename;
				string imageId;
				// When the name matches neither pattern, imageId and filename are null and the
				// name itself (e.g. the portal's ImageDownload address) is the cache name.
				ReverseMatch(name, out filename, out imageId);

				string cacheName;

				//the cache name for this file
				cacheName = String.Format("/Pelvedor/Runtime/Requests/APP_ID_PLACEHOLDER/1/Colors/{0}/Images/{1}", imageId, filename);
				if (filename == null)
					cacheName = name;

				//create a new proxy image and load it asynchronously
				var proxy = new UIImageProxy(DefaultImage(size));

				//initialize a cache get request for this cache manager and this file and a list of headers to use for auth with WC
				var request = new CacheGetRequest<string>("DWIOmageCache", ImageRequestSize.Mobile, cacheName, webHeaders);

				//only when it's loaded /ONCE/
				request.Handle((s, e) =>
				{
					//initialize a native Ui Image data of the stable cache contents
					NSData imgdata;
					// The cache result is treated as a url and read synchronously inside the
					// handler.
					imgdata = NSData.FromUrl(new NSUrl(e.Result));

					//initialize a native ui image with the native UI Image data
					var img = UIImage.LoadFromData(imgdata);

					//does this image have to be colored?
					if (img != null && !String.IsNullOrEmpty(color))
					{
						//initialize a native UI Color
						var uicolor = ColorUtility.ColorFromHex(color);

						//async go and clor the native UI Image
						img.Dithered(colour: uicolor, resultColor: uicolor, onDone: (result) =>
						{
							//evict this file for this color from the cache
							RemoveImageFromCacheByUrl(imageId, color);

							//enable the coloured image
							proxy.Image = result;
							proxy.Notify();
						});
					}

					//if not, if we got a native UI Image from this cache item
					else if (img != null)
					{
						//enable the image
						proxy.Notify();
					}

					//something went wrong
					else
					{
						// A failed load only shows a message; the proxy is never notified and
						// keeps the default image.
						new UIAlertView("Fout opgetreden", "Geen foto", null, "OK").Show();
					}
				});

				//this flips the proxy image into current image when it's done
				proxy.Request = request;

				//enqueue this request for async operation
				CacheManager.Requests.Execute(request);

				//return the proxy image because it's not done yet
				return proxy;
			}
		}

		//image retrieval request using a texcolor, size and web headers, picking out a file name and path ate some point
		public UIImage this[string name, UIColor color, ImageRequestSize size, WebHeaderCollection webHeaders]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				nfloat red, green, blue, alpha;
				color.GetRGBA(out red, out green, out blue, out alpha);
				return this[
					(HasWebResource(name) ? LaunchHelper.PortalUrl + "ImageDownload?id=" + name : name),
					String.Format("{0:x2}{1:x2}{2:x2}", (int)(red * 255), (int)(green * 255), (int)(blue * 255)),
					size, webHeaders
				];
			}
		}
	}
}
