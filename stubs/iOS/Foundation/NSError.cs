// Stand-in of the iOS SDK: an error with domain, code and description.
using System;
using System.Linq;

namespace Foundation
{
	public class NSError : NSObject
	{
		public NSError () { }
		public NSError (NSString domain, nint code) : this (domain, code, (NSDictionary) null) { }
		public NSError (NSString domain, nint code, NSDictionary userInfo)
		{
			Domain = domain;
			Code = code;
			UserInfo = userInfo;
		}

		internal NSError (NSString domain, nint code, string description) : this (domain, code)
		{
			description0 = description;
		}

		readonly string description0;

		public static NSError FromDomain (NSString domain, nint code) => new NSError (domain, code);
		public static NSError FromDomain (NSString domain, nint code, NSDictionary userInfo) => new NSError (domain, code, userInfo);

		public static NSString NSUrlErrorDomain { get; } = new NSString ("NSURLErrorDomain");
		public static NSString CocoaErrorDomain { get; } = new NSString ("NSCocoaErrorDomain");
		public static NSString LocalizedDescriptionKey { get; } = new NSString ("NSLocalizedDescription");

		public string Domain { get; }
		public nint Code { get; }
		public NSDictionary UserInfo { get; }

		public string LocalizedDescription =>
			description0 ?? UserInfo? [LocalizedDescriptionKey]?.ToString () ?? $"The operation couldn't be completed. ({Domain} error {Code}.)";
		public string LocalizedFailureReason => null;

		public override string Description => LocalizedDescription;
		public override string ToString () => LocalizedDescription;

		public string LocalizedRecoverySuggestion => UserInfo? ["NSLocalizedRecoverySuggestion"]?.ToString ();
		public string [] LocalizedRecoveryOptions => RecoveryOptions (UserInfo? ["NSLocalizedRecoveryOptions"] as NSArray);

		static string [] RecoveryOptions (NSArray options) =>
			options == null ? null : Enumerable.Range (0, (int) options.Count).Select (i => options.GetItem<NSObject> ((nuint) i).ToString ()).ToArray ();
	}

	public class NSErrorException : Exception
	{
		public NSErrorException (NSError error) : base (error?.LocalizedDescription) { Error = error; }
		public NSError Error { get; }
		public nint Code => Error.Code;
		public string Domain => Error.Domain;
	}
}
