using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Xsl;

using Pelvedor;

namespace Pelvedor.OutputFormatters
{
	/// <summary>
	/// Turns a web service's answer into the rows a list shows, by the transform a widget setting
	/// gives (an XSLT over the answer's data set); without a transform the answer stays as it is.
	/// </summary>
	internal class TransformOutputPayloadUsingJavascript
	{
		readonly string transform;

		internal TransformOutputPayloadUsingJavascript(string transform)
		{
			this.transform = transform;
		}

		/// <summary>
		/// Replaces the answer's data set's tables by those of the transformed answer.
		/// </summary>
		internal void HandleOutbound(ExternalWebCall call)
		{
			var output = call.ResultData;
			if (output == null || string.IsNullOrWhiteSpace(transform))
				return;
			var xslt = new XslCompiledTransform();
			using (var reader = XmlReader.Create(new StringReader(transform)))
				xslt.Load(reader);
			var result = new StringWriter();
			using (var input = XmlReader.Create(new StringReader(output.GetXml())))
			using (var writer = XmlWriter.Create(result))
				xslt.Transform(input, writer);
			output.Reset();
			output.ReadXml(new StringReader(result.ToString()));
		}
	}
}
