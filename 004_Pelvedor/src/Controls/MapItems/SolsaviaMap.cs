using System.Collections.Generic;
using System.Globalization;

namespace Pelvedor.Controls.MapItems
{
	/// <summary>
	/// The places a map field of an item shows: the item's position (its Latitude and Longitude).
	/// </summary>
	class SolsaviaMap
	{
		class Place : IMapItem
		{
			public double Latitude { get; set; }
			public double Longitude { get; set; }
			public string Title { get; set; }
		}

		internal IEnumerable<IMapItem> GetItems(ApplicationItem item, WidgetBase widget, DataModel.AMDataField field)
		{
			double latitude, longitude;
			var row = item.Source;
			if (double.TryParse(row["Latitude"]?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
				&& double.TryParse(row["Longitude"]?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
				yield return new Place { Latitude = latitude, Longitude = longitude, Title = row.Name };
		}
	}
}
