namespace Pelvedor
{
	/// <summary>
	/// The map part of an event's screen: the place of its row's "latitude" and "longitude".
	/// </summary>
	internal class MapComponent : UIComponent
	{
		CMSListContent data;

		public double Lat { get; private set; }

		public double Long { get; private set; }

		public CMSListContent Data
		{
			get { return data; }
			set
			{
				data = value;
				double number;
				Lat = value != null && double.TryParse(value.Values["latitude"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0;
				Long = value != null && double.TryParse(value.Values["longitude"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0;
			}
		}
	}
}
