// Stand-in of the iOS SDK: one item of a media's metadata (e.g. a stream's timed title), keeping its key and
// value. No media is ever read here, so no player reports any.
using System;
using Foundation;

namespace AVFoundation
{
	public class AVMetadataItem : NSObject
	{
		public AVMetadataItem () { }
		protected AVMetadataItem (NSObjectFlag t) : base (t) { }
		protected internal AVMetadataItem (IntPtr handle) : base (handle) { }

		public virtual NSString Identifier { get; internal set; }
		public virtual NSObject Key { get; internal set; }
		public virtual NSString KeySpace { get; internal set; }
		public virtual NSString CommonKey { get; internal set; }
		public virtual NSObject Value { get; internal set; }
		public virtual string StringValue => (Value as NSString)?.ToString ();
		public virtual NSNumber NumberValue => Value as NSNumber;
	}
}
