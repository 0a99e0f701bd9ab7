// Stand-in of the iOS SDK: a block of bytes.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Foundation
{
	public class NSData : NSObject
	{
		readonly byte [] bytes;

		public NSData () : this (new byte [0]) { }
		protected NSData (byte [] bytes) { this.bytes = bytes ?? new byte [0]; }

		public static NSData FromArray (byte [] buffer) => buffer == null ? null : new NSData ((byte []) buffer.Clone ());
		public static NSData FromString (string s) => s == null ? null : new NSData (Encoding.UTF8.GetBytes (s));
		public static NSData FromString (string s, NSStringEncoding encoding) => FromString (s);

		public static NSData FromStream (Stream stream)
		{
			if (stream == null)
				return null;
			using (var ms = new MemoryStream ()) {
				stream.CopyTo (ms);
				return new NSData (ms.ToArray ());
			}
		}

		/// <summary>Null when the file is missing, as on iOS.</summary>
		public static NSData FromFile (string path) => path != null && File.Exists (path) ? new NSData (File.ReadAllBytes (path)) : null;

		/// <summary>Reads a file URL from disk; other URLs are fetched with WebClient. Null when nothing could be read.</summary>
		public static NSData FromUrl (NSUrl url)
		{
			if (url == null)
				return null;
			try {
				if (url.IsFileUrl)
					return FromFile (url.Path);
				using (var client = new WebClient ())
					return new NSData (client.DownloadData (url.AbsoluteString));
			} catch (Exception) {
				return null;
			}
		}

		public nuint Length => (nuint) bytes.Length;
		public IntPtr Bytes => IntPtr.Zero;
		public byte this [nint index] => bytes [index];

		public byte [] ToArray () => (byte []) bytes.Clone ();
		public Stream AsStream () => new MemoryStream (bytes, false);

		public bool Save (string file, bool auxiliaryFile)
		{
			try {
				File.WriteAllBytes (file, bytes);
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public bool Save (string file, bool auxiliaryFile, out NSError error)
		{
			error = null;
			try {
				File.WriteAllBytes (file, bytes);
				return true;
			} catch (Exception e) {
				error = new NSError (new NSString ("NSCocoaErrorDomain"), 512, e.Message);
				return false;
			}
		}

		public override string ToString () => Encoding.UTF8.GetString (bytes);
	}
}
