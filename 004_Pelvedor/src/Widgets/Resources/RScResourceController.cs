namespace Pelvedor.Widgets.Resources
{
	/// <summary>
	/// The resources (people, rooms ...) an appointment can be made with: the cache id under which
	/// the list of them is kept for the item that asks.
	/// </summary>
	internal static class RScResourceController
	{
		internal const string ResourceProviderCacheId = "RScResourceProvider";

		internal static string CreateResourceProvider()
		{
			return ResourceProviderCacheId;
		}
	}
}
