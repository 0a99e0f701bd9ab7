// Stand-in of the iOS SDK: the device's locale, taken from the culture the process runs in.
using System.Globalization;

namespace Foundation
{
	public class NSLocale : NSObject
	{
		public static NSLocale CurrentLocale => new NSLocale { Identifier = CultureInfo.CurrentCulture.Name.Replace ('-', '_') };

		public string Identifier { get; private set; }
	}
}
