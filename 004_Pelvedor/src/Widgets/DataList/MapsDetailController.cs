using System.Globalization;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The route of a detail page: whether a row's location can be navigated to, and the address
	/// of the route.
	/// </summary>
	internal class MapsDetailController
	{
		internal const string RoutesButtonName = "maps.buttonRoute";

		internal bool IsEnabled { get; private set; }

		internal void SetEnabled(bool enabled)
		{
			IsEnabled = enabled;
		}

		/// <summary>
		/// Only a row with a location has a route.
		/// </summary>
		internal bool ShouldRouteButtonBeVisibleForContent(CMSListContent content)
		{
			return content != null && content.Lat.HasValue && content.Long.HasValue;
		}

		/// <summary>
		/// The maps address of the route to the row's location.
		/// </summary>
		internal string RouteUrl(CMSListContent content)
		{
			if (!ShouldRouteButtonBeVisibleForContent(content))
				return null;
			return string.Format(CultureInfo.InvariantCulture, "http://maps.apple.com/?daddr={0},{1}", content.Lat.Value, content.Long.Value);
		}
	}
}
