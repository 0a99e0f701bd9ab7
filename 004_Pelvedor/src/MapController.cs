using System;
using MapKit;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// The screen that holds a detail map. A map view finds it through the responder chain; the
    /// controller shows the place asked for in OpenMap.
    /// </summary>
    internal class MapController : UIViewController
    {
        /// <summary>
        /// Overview shows the map only; Combined also follows the user location.
        /// </summary>
        internal enum ControllerType
        {
            Overview,
            Combined
        }

        internal bool enabled = true;
        MKMapView detailMap;

        internal ControllerType Type { get; private set; }

        internal MKMapView DetailMap
        {
            get
            {
                if (detailMap == null)
                {
                    detailMap = new MKMapView(View.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
                    View.AddSubview(detailMap);
                }
                return detailMap;
            }
        }

        internal void Setup(ControllerType type)
        {
            Type = type;
            DetailMap.ShowsUserLocation = type == ControllerType.Combined;
        }

        /// <summary>
        /// Shows the region around the given place.
        /// </summary>
        internal void OpenMap(double latitude, double longitude, MKCoordinateSpan span)
        {
            DetailMap.SetRegion(new MKCoordinateRegion(new CoreLocation.CLLocationCoordinate2D(latitude, longitude), span), true);
        }

        /// <summary>
        /// The map controller the view is shown in, or null.
        /// </summary>
        internal static MapController Find(UIView view)
        {
            for (UIResponder responder = view; responder != null; responder = responder.NextResponder)
            {
                var controller = responder as MapController;
                if (controller != null)
                    return controller;
            }
            return null;
        }
    }
}
