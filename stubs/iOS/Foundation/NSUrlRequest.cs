// Stand-in of the iOS SDK: a URL request, kept as its values.
using System;

namespace Foundation
{
	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest () { }
		public NSUrlRequest (NSUrl url) { Url = url; }
		public NSUrlRequest (NSUrl url, NSUrlRequestCachePolicy cachePolicy, double timeoutInterval) : this (url)
		{
			CachePolicy = cachePolicy;
			TimeoutInterval = timeoutInterval;
		}

		public static NSUrlRequest FromUrl (NSUrl url) => new NSUrlRequest (url);

		public virtual NSUrl Url { get; protected set; }
		public virtual NSUrl MainDocumentURL => Url;
		public virtual NSUrlRequestCachePolicy CachePolicy { get; protected set; }
		public virtual double TimeoutInterval { get; protected set; } = 60;
		public virtual string HttpMethod { get; protected set; } = "GET";
		public virtual NSData Body { get; protected set; }
		public virtual NSDictionary Headers { get; protected set; } = new NSMutableDictionary ();

		public override string ToString () => Url?.ToString () ?? "";
	}

	public class NSMutableUrlRequest : NSUrlRequest
	{
		public NSMutableUrlRequest () { }
		public NSMutableUrlRequest (NSUrl url) : base (url) { }

		public new NSUrl Url { get => base.Url; set => base.Url = value; }
		public new string HttpMethod { get => base.HttpMethod; set => base.HttpMethod = value; }
		public new NSData Body { get => base.Body; set => base.Body = value; }
		public new NSDictionary Headers { get => base.Headers; set => base.Headers = value; }
		public new double TimeoutInterval { get => base.TimeoutInterval; set => base.TimeoutInterval = value; }
		public new NSUrlRequestCachePolicy CachePolicy { get => base.CachePolicy; set => base.CachePolicy = value; }
	}

	public enum NSUrlRequestCachePolicy : ulong
	{
		UseProtocolCachePolicy = 0, ReloadIgnoringLocalCacheData = 1, ReturnCacheDataElseLoad = 2, ReturnCacheDataDoNotLoad = 3,
	}
}
