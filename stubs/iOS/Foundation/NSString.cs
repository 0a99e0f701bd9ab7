// Stand-in of the iOS SDK: an immutable string object.
using System.Text;

namespace Foundation
{
	public class NSString : NSObject
	{
		readonly string value;

		public NSString (string value) { this.value = value ?? ""; }

		public static readonly NSString Empty = new NSString ("");

		public nint Length => value.Length;

		public static NSString FromData (NSData data, NSStringEncoding encoding)
		{
			if (data == null)
				return null;
			var enc = encoding == NSStringEncoding.Unicode ? Encoding.Unicode : encoding == NSStringEncoding.ASCIIStringEncoding ? Encoding.ASCII : Encoding.UTF8;
			return new NSString (enc.GetString (data.ToArray ()));
		}

		/// <summary>No string tables are loaded here: the key is its own translation.</summary>
		public static string LocalizedString (string key, string comment) => key;

		public static implicit operator string (NSString s) => s?.value;
		public static explicit operator NSString (string s) => s == null ? null : new NSString (s);

		public override string ToString () => value;
		public override bool Equals (object obj) => obj is NSString s && s.value == value;
		public override int GetHashCode () => value.GetHashCode ();
	}

	public enum NSStringEncoding : ulong
	{
		ASCIIStringEncoding = 1,
		NEXTSTEP = 2,
		JapaneseEUC = 3,
		UTF8 = 4,
		ISOLatin1 = 5,
		Unicode = 10,
		UTF16BigEndian = 0x90000100,
		UTF16LittleEndian = 0x94000100,
	}
}
