using System;
using System.Globalization;

using CoreLocation;
using Foundation;
using MapKit;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Where the device is and how to get somewhere: routes open in the system's maps app.
    /// </summary>
    internal static class LocationHelper
    {
        static readonly CLLocationManager locationManager = new CLLocationManager();

        /// <summary>
        /// The device's last known location, or null when location services give none.
        /// </summary>
        internal static CLLocation CurrentLocation
        {
            get { return CLLocationManager.LocationServicesEnabled ? locationManager.Location : null; }
        }

        internal static void SetImage(MKAnnotationView annotationView, UIImage image)
        {
            if (annotationView != null && image != null)
                annotationView.Image = image;
        }

        internal static void NavigateTo(MKPlacemark destination)
        {
            NavigateTo(destination.Coordinate.Latitude, destination.Coordinate.Longitude, null);
        }

        internal static void NavigateTo(CLLocation start, MKPlacemark destination)
        {
            NavigateTo(start.Coordinate.Latitude, start.Coordinate.Longitude, destination.Coordinate.Latitude, destination.Coordinate.Longitude, null);
        }

        internal static void NavigateTo(double latitude, double longitude, string title)
        {
            OpenMaps(string.Format(CultureInfo.InvariantCulture, "http://maps.apple.com/?daddr={0},{1}{2}", latitude, longitude, TitleQuery(title)));
        }

        internal static void NavigateTo(double startLatitude, double startLongitude, double latitude, double longitude, string title)
        {
            OpenMaps(string.Format(CultureInfo.InvariantCulture, "http://maps.apple.com/?saddr={0},{1}&daddr={2},{3}{4}", startLatitude, startLongitude, latitude, longitude, TitleQuery(title)));
        }

        static string TitleQuery(string title)
        {
            return String.IsNullOrEmpty(title) ? String.Empty : "&q=" + Uri.EscapeDataString(title);
        }

        static void OpenMaps(string url)
        {
            var nsUrl = new NSUrl(url);
            if (UIApplication.SharedApplication.CanOpenUrl(nsUrl))
                UIApplication.SharedApplication.OpenUrl(nsUrl);
        }
    }
}
