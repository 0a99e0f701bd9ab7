namespace Pelvedor
{
	internal static class FilterExtensions
	{
		/// <summary>
		/// The filter as the CMS keeps it ("Field=value").
		/// </summary>
		internal static string SerializeToCMS(this IAMFilter filter)
		{
			var property = filter as AMPropertyFilter;
			return property != null ? property.SerializeToCMS() : filter.FilterOn + "=" + filter.FilterValue;
		}
	}
}
