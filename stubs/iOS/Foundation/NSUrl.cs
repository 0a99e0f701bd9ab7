// Stand-in of the iOS SDK: a URL, kept as its string and parsed with System.Uri.
using System;

namespace Foundation
{
	public class NSUrl : NSObject
	{
		readonly Uri uri;

		public NSUrl (string urlString)
		{
			AbsoluteString = urlString;
			Uri.TryCreate (urlString, UriKind.RelativeOrAbsolute, out uri);
		}

		public NSUrl (string path, bool isDir)
		{
			AbsoluteString = new Uri (System.IO.Path.GetFullPath (path)).AbsoluteUri + (isDir && !path.EndsWith ("/") ? "/" : "");
			uri = new Uri (AbsoluteString);
		}

		/// <summary>Null for a string that is not a URL, as on iOS.</summary>
		public static NSUrl FromString (string s)
		{
			if (s == null || !Uri.TryCreate (s, UriKind.Absolute, out _))
				return null;
			return new NSUrl (s);
		}

		public static NSUrl FromFilename (string path) => path == null ? null : new NSUrl (path, false);

		public string AbsoluteString { get; }
		public NSUrl AbsoluteUrl => this;
		public string Scheme => uri != null && uri.IsAbsoluteUri ? uri.Scheme : null;
		public string Host => uri != null && uri.IsAbsoluteUri ? uri.Host : null;
		public string Path => uri != null && uri.IsAbsoluteUri ? Uri.UnescapeDataString (uri.AbsolutePath) : AbsoluteString;
		public string Query => uri != null && uri.IsAbsoluteUri && uri.Query.Length > 1 ? uri.Query.Substring (1) : null;
		public string Fragment => uri != null && uri.IsAbsoluteUri && uri.Fragment.Length > 1 ? uri.Fragment.Substring (1) : null;
		public NSNumber Port => uri != null && uri.IsAbsoluteUri && !uri.IsDefaultPort ? NSNumber.FromInt32 (uri.Port) : null;
		public string LastPathComponent => System.IO.Path.GetFileName (Path?.TrimEnd ('/') ?? "");
		public string PathExtension => System.IO.Path.GetExtension (Path ?? "").TrimStart ('.');
		public bool IsFileUrl => Scheme == "file";
		public string RelativePath => Path;
		public string ResourceSpecifier => uri != null && uri.IsAbsoluteUri ? AbsoluteString.Substring (uri.Scheme.Length + 1) : AbsoluteString;

		public static implicit operator NSUrl (Uri uri) => uri == null ? null : new NSUrl (uri.OriginalString);
		public static implicit operator Uri (NSUrl url) => url?.uri;

		public override string ToString () => AbsoluteString;
		public override bool Equals (object obj) => obj is NSUrl u && u.AbsoluteString == AbsoluteString;
		public override int GetHashCode () => AbsoluteString?.GetHashCode () ?? 0;
	}
}
