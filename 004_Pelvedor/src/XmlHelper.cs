/*
 * Small XML helpers: one strips characters XML cannot hold, one adds a child element only when
 * there is a value, and one reads an element's attributes into a dictionary.
 */
using System.Linq;

using System.Xml;

using System.Xml.Linq;

namespace Pelvedor
{
	internal static class XmlHelper
	{
		public static string EsacpeInvalidCharactersFromString(string dirty) {
			// A character outside the basic plane is stored as two surrogate chars, each of which
			// fails IsXmlChar, so it is removed; a null input throws.
			return new string(dirty.Where(c => XmlConvert.IsXmlChar(c)).ToArray());
		}
		
		public static void AddContent(XElement parent, string parameterName, string parameterValue) {
			// Null or empty values add nothing, so the element is left out rather than written
			// empty.
			if (string.IsNullOrEmpty(parameterValue))
				return;
			
			var parameter = new XElement(parameterName, parameterValue);
			parent.Add(parameter);
		}
	
		/// <summary>
		/// The attributes of the element (its XML), by name.
		/// </summary>
		internal static System.Collections.Generic.Dictionary<string, string> ParseAttributes(string xml) {
			// Keys are local names, so two attributes with the same local name in different
			// namespaces make ToDictionary throw.
			return XElement.Parse(xml).Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
		}
}
}
