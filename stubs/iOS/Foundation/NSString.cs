// Stand-in of the iOS SDK: an immutable string object.
namespace Foundation
{
	public class NSString : NSObject
	{
		readonly string value;

		public NSString (string value) { this.value = value ?? ""; }

		public nint Length => value.Length;

		public static implicit operator string (NSString s) => s?.value;
		public static explicit operator NSString (string s) => s == null ? null : new NSString (s);

		public override string ToString () => value;
		public override bool Equals (object obj) => obj is NSString s && s.value == value;
		public override int GetHashCode () => value.GetHashCode ();
	}
}
