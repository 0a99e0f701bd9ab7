/*
 * Declares the callback shapes for reporting a parsed XML element or a parse failure with the
 * element involved.
 */
using System;
using System.Xml.Linq;

namespace Pelvedor
{
	internal class XmlParser
	{
		internal delegate void OnParseComplete(XElement result);
		internal delegate void OnParseError(Exception exception, XElement element);
	}
}
