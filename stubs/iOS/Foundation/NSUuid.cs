// Stand-in of the iOS SDK: a UUID.
using System;

namespace Foundation
{
	public class NSUuid : NSObject
	{
		readonly Guid value;

		public NSUuid () { value = Guid.NewGuid (); }
		public NSUuid (string str) { value = Guid.Parse (str); }
		public NSUuid (byte [] bytes) { value = new Guid (bytes); }

		public string AsString () => value.ToString ().ToUpperInvariant ();
		public byte [] GetBytes () => value.ToByteArray ();

		public override bool Equals (object obj) => obj is NSUuid u && u.value == value;
		public override int GetHashCode () => value.GetHashCode ();
		public override string ToString () => AsString ();
	}
}
