/*
 * Registers the PDFViewer data connector. Each item gets a WebcallDataSource whose file name
 * includes the item Id, so Id 42 uses PDFViewer_42.xml.
 */
using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	[DataConnector("PDFViewer", 1)]
	[Preserve(AllMembers = true)]
	internal class PDFDataConnector : DataConnector<IDataSource>
	{
		static readonly Cache<string, string> cache = new Cache<string, string>();

		public PDFDataConnector()
		{
		}

		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new WebcallDataSource(() => "PDFViewer", "PDFViewer", "PDFViewer_" + properties.Id + ".xml");
		}
	}
}
