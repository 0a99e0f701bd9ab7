/*
 * A map pin that returns its own title and subtitle instead of the base ones. Both stay null until
 * SetTitle and SetSubTitle run, even though the constructor passes values to the base class.
 */
using CoreLocation;

namespace Pelvedor
{
	class LocationImagePinMarker : LocationPinMarker
	{
		DWImageView image;
		string subtitle;
		string title;

		internal LocationImagePinMarker (CLLocationCoordinate2D coordinate, string title, string subtitle, LocatieItem item)
			: base (coordinate, title, subtitle, item)
		{
		}

		public override string Subtitle
		{
			get { return subtitle;}
		}

		public override string Title {
			get {
				return title;
			}
		}

		public DWImageView Image
		{
			set { image = value; }
		}

		public void SetSubTitle(string subTitle)
		{
			subtitle = subTitle;
		}

		public void SetTitle(string title)
		{
			this.title = title;
		}
	}
}
