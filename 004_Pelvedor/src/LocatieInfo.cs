using System;
using System.Xml.Linq;

using CoreLocation;
using UIKit;

namespace Pelvedor
{
	class LocatieInfo
	{
		string naam;
		double latitude;
		double longtitude;
		double latitudeDelta;
		double longitudeDelta;
		string adres;
		string woonplaats;
		string website;

		public string Naam { set { naam = value; } }
		public double Latitude { get { return latitude; } set { latitude = value; } }
		public double Longtitude { get { return longtitude; } set { longtitude = value; } }
		public double LatitudeDelta { set { latitudeDelta = value; } }
		public double LongitudeDelta { set { longitudeDelta = value; } }
		public string Adres { set { adres = value; } }
		public string Woonplaats { set { woonplaats = value; } }
		public string Website { set { website = value; } }

		/// <summary>
		/// The image of the location's marker on a map.
		/// </summary>
		internal string markerImage;

		/// <summary>
		/// The location the JSON gives (Naam, Latitude, Longtitude ...); none for no JSON.
		/// </summary>
		internal static LocatieInfo Deserialize(string json)
		{
			return string.IsNullOrEmpty(json) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<LocatieInfo>(json);
		}

		/// <summary>
		/// An item that shows the location on a map (widget Locaties), under its name.
		/// </summary>
		internal ApplicationItem DetailMap
		{
			get
			{
				var item = new ApplicationItem(null, "Locaties", naam);
				item["Latitude"] = latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
				item["Longitude"] = longtitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
				return item;
			}
		}
		
		public LocatieInfo ()
		{
		}
		
		public LocatieInfo (XElement input)
		{
		}
		
		public void OpenInGoogleMaps (double zoomLevel = 0)
		{
			var location = new CLLocation (latitude, longtitude);

			// A zoom level of zero or less falls back to the launch options without a zoom level.
			var options = zoomLevel > 0 ? this.GetLaunchOptions (location, zoomLevel) : this.GetLaunchOptions ();

			UIActionSheet sheet = new UIActionSheet ("");

			foreach (var option in options) {
				sheet.AddButton (option.Key);
			}

			sheet.AddButton ("Cancel");
			// The Cancel button is added after all the options, so its index equals the option
			// count.
			sheet.CancelButtonIndex = options.Count;
			sheet.Clicked += (object sender, UIButtonEventArgs e) => {
				var bi = (int)e.ButtonIndex;
				// The button index is matched to an entry by position in this list, so it must
				// follow the same order the buttons were added in.
				var sorted = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> (options);

				if (bi < sorted.Count) {
					var url = sorted [bi].Value;

					// Every choice except Apple Maps gets the name as query and the coordinate as
					// center, for example "&q=Home&center=52.1,4.3".
					if (!sorted [bi].Key.Equals ("Apple Maps"))
						url = url + "&q=" + Uri.EscapeDataString (naam ?? "") + "&center=" + location.Coordinate.Latitude.ToString (System.Globalization.CultureInfo.InvariantCulture) + "," + location.Coordinate.Longitude.ToString (System.Globalization.CultureInfo.InvariantCulture);

					UIApplication.SharedApplication.OpenUrl (new Foundation.NSUrl (url));
				} else {
					sheet.RemoveFromSuperview ();
				}

				return;
			};

			// The sheet is shown in the first application window.
			UIWindow mainWindow = UIApplication.SharedApplication.Windows [0];
			sheet.ShowInView (mainWindow);
		}

		/// <summary>
		/// The map apps to offer, by button title: Apple Maps always, Google Maps when it is
		/// installed. Apple Maps' URL carries the name and place itself; the Google Maps URL gets
		/// them added by the caller. A zoom level above zero is passed on to both.
		/// </summary>
		System.Collections.Generic.Dictionary<string, string> GetLaunchOptions (CLLocation location = null, double zoomLevel = 0)
		{
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			var lat = location != null ? location.Coordinate.Latitude : latitude;
			var lng = location != null ? location.Coordinate.Longitude : longtitude;
			var zoom = zoomLevel > 0 ? Math.Round (zoomLevel).ToString (inv) : null;

			var options = new System.Collections.Generic.Dictionary<string, string> ();
			var apple = string.Format (inv, "http://maps.apple.com/?q={0}&ll={1},{2}", Uri.EscapeDataString (naam ?? string.Empty), lat, lng);
			options.Add ("Apple Maps", zoom != null ? apple + "&z=" + zoom : apple);
			if (UIApplication.SharedApplication.CanOpenUrl (new Foundation.NSUrl ("comgooglemaps://")))
				options.Add ("Google Maps", zoom != null ? "comgooglemaps://?zoom=" + zoom : "comgooglemaps://?");
			return options;
		}
	}
}
