// Stand-in of the iOS SDK: the host's reading of a JSON payload (a push message) into Foundation objects, as
// iOS hands a push message's payload to the app: objects become NSDictionary, arrays NSArray, strings NSString,
// numbers and booleans NSNumber; a null is left out (null).
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Foundation;

namespace UIKit
{
	static class HostJson
	{
		/// <summary>The Foundation object of the JSON text; a FormatException when it is not JSON.</summary>
		internal static NSObject Parse (string json)
		{
			try {
				using (var reader = JsonReaderWriterFactory.CreateJsonReader (Encoding.UTF8.GetBytes (json ?? ""), XmlDictionaryReaderQuotas.Max))
					return Read (XElement.Load (reader));
			} catch (XmlException e) {
				throw new FormatException ("Not JSON: " + json, e);
			}
		}

		static string Name (XElement element) => (string) element.Attribute ("item") ?? element.Name.LocalName;

		static NSObject Read (XElement element)
		{
			switch ((string) element.Attribute ("type")) {
			case "object":
				var members = element.Elements ().ToArray ();
				return NSDictionary.FromObjectsAndKeys (members.Select (Read).ToArray (), members.Select (m => (NSObject) new NSString (Name (m))).ToArray ());
			case "array":
				return NSArray.FromNSObjects (element.Elements ().Select (Read).ToArray ());
			case "number":
				return NSNumber.FromDouble (double.Parse (element.Value, System.Globalization.CultureInfo.InvariantCulture));
			case "boolean":
				return NSNumber.FromBoolean (element.Value == "true");
			case "null":
				return null;
			default:
				return new NSString (element.Value);
			}
		}
	}
}
