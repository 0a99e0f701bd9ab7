using Pelvedor.DataModel;


namespace Pelvedor
{
	// webservice-specific extensions
	internal static class WebserviceExtensions
	{
	}
}
