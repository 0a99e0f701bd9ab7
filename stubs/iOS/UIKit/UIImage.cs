// Stand-in of the iOS SDK: an image, known by its name and size; no pixels. The size is read from the
// file's header (PNG, GIF, JPEG, BMP); an image whose format is not known gets a nominal size.
using System;
using System.IO;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIImage : NSObject
	{
		/// <summary>The size given to images whose format is not parsed.</summary>
		public static readonly CGSize NominalSize = new CGSize (100, 100);

		byte [] data;

		public UIImage () { }
		public UIImage (CGSize size) { Size = size; }
		protected internal UIImage (IntPtr handle) : base (handle) { }

		/// <summary>Like FromFile, but a missing file makes an empty image.</summary>
		public UIImage (string filename)
		{
			var img = FromFile (filename);
			if (img != null)
				CopyFrom (img);
		}

		public UIImage (NSData data)
		{
			var img = LoadFromData (data);
			if (img != null)
				CopyFrom (img);
		}

		void CopyFrom (UIImage img)
		{
			Size = img.Size;
			Name = img.Name;
			CurrentScale = img.CurrentScale;
			data = img.data;
		}

		public virtual CGSize Size { get; protected set; }
		public string Name { get; protected set; }
		public virtual nfloat CurrentScale { get; private set; } = 1;
		public virtual CGImage CGImage => new CGImage ((nint) (long) (double) (Size.Width * CurrentScale), (nint) (long) (double) (Size.Height * CurrentScale)) { Name = Name };
		public virtual UIImageOrientation Orientation { get; private set; }
		public virtual UIImageRenderingMode RenderingMode { get; private set; }
		public virtual UIEdgeInsets CapInsets { get; private set; }

		/// <summary>Reads the image file; null when it is missing or is not an image.</summary>
		public static UIImage FromFile (string filename)
		{
			if (string.IsNullOrEmpty (filename))
				return null;
			var path = Path.IsPathRooted (filename) ? filename : Path.Combine (NSBundle.MainBundle.BundlePath, filename);
			var scaled = ScaledPath (path);
			if (scaled != null)
				return Load (scaled, Path.GetFileName (filename), 2);
			return File.Exists (path) ? Load (path, Path.GetFileName (filename), 1) : null;
		}

		/// <summary>Looks the image up in the bundle (the program's folder), with ".png" when no extension is given
		/// and the @2x variant first; null when there is none.</summary>
		public static UIImage FromBundle (string name)
		{
			if (string.IsNullOrEmpty (name))
				return null;
			var img = FromFile (name);
			if (img == null && !Path.HasExtension (name))
				img = FromFile (name + ".png");
			if (img != null)
				img.Name = name;
			return img;
		}

		public static UIImage LoadFromData (NSData data) => LoadFromData (data, 1);

		/// <summary>The app's image loader: reads the image at the url (http, or a file) and hands it, or null
		/// when it cannot be read, to the callback.</summary>
		public static void LoadFromUrl (string url, Action<UIImage> loaded)
		{
			UIImage image = null;
			try {
				Uri uri;
				if (!string.IsNullOrEmpty (url) && Uri.TryCreate (url, UriKind.Absolute, out uri) && !uri.IsFile) {
					using (var client = new System.Net.WebClient ())
						image = LoadFromData (NSData.FromArray (client.DownloadData (uri)));
				} else if (!string.IsNullOrEmpty (url))
					image = FromFile (url);
			} catch (System.Net.WebException) {
			}
			loaded (image);
		}

		public static UIImage LoadFromData (NSData data, nfloat scale)
		{
			if (data == null)
				return null;
			var bytes = data.ToArray ();
			var size = ReadSize (bytes);
			if (size == null)
				return null;
			return new UIImage { Size = new CGSize (size.Value.Width / scale, size.Value.Height / scale), CurrentScale = scale, data = bytes };
		}

		static string ScaledPath (string path)
		{
			var ext = Path.GetExtension (path);
			var at2x = Path.Combine (Path.GetDirectoryName (path) ?? "", Path.GetFileNameWithoutExtension (path) + "@2x" + ext);
			return !path.Contains ("@2x") && File.Exists (at2x) ? at2x : null;
		}

		static UIImage Load (string path, string name, nfloat scale)
		{
			byte [] bytes;
			try {
				bytes = File.ReadAllBytes (path);
			} catch (IOException) {
				return null;
			} catch (UnauthorizedAccessException) {
				return null;
			}
			var size = ReadSize (bytes) ?? (bytes.Length > 0 && !IsText (bytes) ? new CGSize (NominalSize.Width * scale, NominalSize.Height * scale) : null);
			if (size == null)
				return null;
			return new UIImage { Size = new CGSize (size.Value.Width / scale, size.Value.Height / scale), Name = name, CurrentScale = scale, data = bytes };
		}

		static bool IsText (byte [] b)
		{
			for (int i = 0; i < Math.Min (b.Length, 512); i++)
				if (b [i] == 0)
					return false;
			return true;
		}

		/// <summary>The pixel size from a PNG, GIF, BMP or JPEG header; null for other data.</summary>
		static CGSize? ReadSize (byte [] b)
		{
			if (b.Length >= 24 && b [0] == 0x89 && b [1] == (byte) 'P' && b [2] == (byte) 'N' && b [3] == (byte) 'G')
				return new CGSize (BE32 (b, 16), BE32 (b, 20));
			if (b.Length >= 10 && b [0] == (byte) 'G' && b [1] == (byte) 'I' && b [2] == (byte) 'F')
				return new CGSize (b [6] | b [7] << 8, b [8] | b [9] << 8);
			if (b.Length >= 26 && b [0] == (byte) 'B' && b [1] == (byte) 'M')
				return new CGSize (BitConverter.ToInt32 (b, 18), Math.Abs (BitConverter.ToInt32 (b, 22)));
			if (b.Length >= 4 && b [0] == 0xFF && b [1] == 0xD8) {
				int i = 2;
				while (i + 9 < b.Length) {
					if (b [i] != 0xFF) {
						i++;
						continue;
					}
					var marker = b [i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return new CGSize (b [i + 7] << 8 | b [i + 8], b [i + 5] << 8 | b [i + 6]);
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) {
						i += 2;
						continue;
					}
					i += 2 + (b [i + 2] << 8 | b [i + 3]);
				}
				return NominalSize;
			}
			return null;
		}

		static int BE32 (byte [] b, int i) => b [i] << 24 | b [i + 1] << 16 | b [i + 2] << 8 | b [i + 3];

		/// <summary>The same image at another size.</summary>
		public virtual UIImage Scale (CGSize newSize) => new UIImage { Size = newSize, Name = Name, CurrentScale = CurrentScale, data = data };
		public virtual UIImage Scale (CGSize newSize, nfloat scaleFactor) => new UIImage { Size = newSize, Name = Name, CurrentScale = scaleFactor, data = data };

		public virtual UIImage ImageWithRenderingMode (UIImageRenderingMode renderingMode) =>
			new UIImage { Size = Size, Name = Name, CurrentScale = CurrentScale, data = data, RenderingMode = renderingMode, CapInsets = CapInsets };

		public virtual UIImage CreateResizableImage (UIEdgeInsets capInsets) =>
			new UIImage { Size = Size, Name = Name, CurrentScale = CurrentScale, data = data, RenderingMode = RenderingMode, CapInsets = capInsets };

		public virtual UIImage StretchableImage (nint leftCapWidth, nint topCapHeight) =>
			CreateResizableImage (new UIEdgeInsets (topCapHeight, leftCapWidth, Size.Height - topCapHeight - 1, Size.Width - leftCapWidth - 1));

		/// <summary>The bytes the image was read from (an encoded image is not made here).</summary>
		public virtual NSData AsPNG () => data == null ? null : NSData.FromArray (data);
		public virtual NSData AsJPEG () => AsPNG ();
		public virtual NSData AsJPEG (nfloat compressionQuality) => AsPNG ();

		public virtual void Draw (CGRect rect) => UIGraphics.DrawImage (this);
		public virtual void Draw (CGPoint point) => UIGraphics.DrawImage (this);

		public override string ToString () => "UIImage(" + (Name ?? "") + " " + Size.Width + "x" + Size.Height + ")";

		/// <summary>The image of the bitmap at the scale (it keeps the name of the image the bitmap came from).</summary>
		public UIImage (CGImage cgImage, nfloat scale, UIImageOrientation orientation)
		{
			Size = new CGSize (cgImage.Width / (double) scale, cgImage.Height / (double) scale);
			Name = cgImage.Name;
			CurrentScale = scale;
			Orientation = orientation;
		}
	}
}
