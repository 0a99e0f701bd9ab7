using System.Xml.Linq;

namespace Pelvedor
{
	internal static class XMLExtensions
	{
		/// <summary>
		/// The layout XML with the values in its slots ({0}, {1} ...).
		/// </summary>
		internal static string GetCoiXml(string xml, params object[] values)
		{
			return string.Format(xml, values);
		}

		/// <summary>
		/// The layout the XML describes.
		/// </summary>
		internal static LayoutTemplate ToLayout(this XElement element)
		{
			return new LayoutTemplate { SourceXml = element.ToString() };
		}
	}
}
