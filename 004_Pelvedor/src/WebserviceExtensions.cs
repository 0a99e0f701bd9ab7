using Pelvedor.DataModel;
using Pelvedor.Xml.WebserviceResults;


namespace Pelvedor
{
	// webservice-specific extensions
	internal static class WebserviceExtensions
	{
	}
}
