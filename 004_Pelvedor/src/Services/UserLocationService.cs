/*
 * Wraps a CLLocationManager to track the user's location, the app's location authorization and
 * region entry and exit, and adds distance helpers. The constructor wires the manager's events to
 * handlers. These store the latest coordinate, update the availability flag and re-raise region
 * events with the map circle registered for that region, if any. Regions and circles are kept in
 * dictionaries keyed by identifier under synchronizationToken. StopMonitoringForRegion can only
 * stop regions started through StartMonitoringForRegion.
 */
using System;
using System.Collections.Generic;
using CoreLocation;

namespace Pelvedor.Services
{
    [Foundation.Preserve(AllMembers = true)]
    internal class UserLocationService : IUserLocationService
    {
        private CLLocationManager locationManager;

        private CLAuthorizationStatus authorizationStatus;

        /// <summary>
        /// Set by the authorization handler and exposed as LocationServiceIsAvailable; it stays
        /// false until the first authorization change arrives.
        /// </summary>
        private bool notified;

        private readonly Dictionary<String, CLRegion> regionsBeingMonitored;

        private readonly object synchronizationToken;

        public bool LocationServiceIsAvailable
        {
            get { return notified; }
        }

        public event EventHandler<RegionEventArgs> DidEnterRegion;

        public event EventHandler<RegionEventArgs> DidLeaveRegion;

        public event EventHandler LocationServicesAvailabilityChanged;

        public event EventHandler LocationChanged;

        /// <summary>
        /// Latest fix from HandleLocationsUpdated; null until one arrives, which DistanceToLocation
        /// reports as -1.
        /// </summary>
        private CLLocationCoordinate2D? coordinate;

        public CLLocationCoordinate2D? GetCoordinate()
        {
            return coordinate;
        }

        public bool CanOperate()
        {
            // Reflects the device-wide location services switch, not whether this app is
            // authorized; LocationServiceIsAvailable covers that.
            return CLLocationManager.LocationServicesEnabled;
        }

        public void RequestLocationChange()
        {
            // One-shot request; the result comes back through LocationsUpdated into
            // HandleLocationsUpdated, which then raises LocationChanged.
            locationManager.RequestLocation();
        }

        private void HandleLocationsUpdated(object sender, CLLocationsUpdatedEventArgs e)
        {
            if (e.Locations == null || e.Locations.Length == 0)
                return;
            // CoreLocation delivers locations oldest first, so the last element is the newest;
            // empty batches are ignored above.
            coordinate = e.Locations[e.Locations.Length - 1].Coordinate;
            // Copying the delegate first means a handler removed on another thread cannot turn it
            // null between the check and the call.
            var handler = LocationChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public UserLocationService() : base()
        {
            locationManager = new CLLocationManager();
            // Handlers are attached before authorization is requested, so the status change that
            // request produces reaches the handler.
            locationManager.AuthorizationChanged += HandleLocationServiceAuthorizationChanged;
            locationManager.RegionEntered += HandleRegionEntered;
            locationManager.RegionLeft += HandleRegionLeft;
            locationManager.LocationsUpdated += HandleLocationsUpdated;

            this.regionsBeingMonitored = new Dictionary<String, CLRegion>();
            this.synchronizationToken = new object();

            this.authorizationStatus = CLLocationManager.Status;
            locationManager.RequestWhenInUseAuthorization();
        }

        private void HandleLocationServiceAuthorizationChanged(object sender, CLAuthorizationChangedEventArgs e)
        {
            // Only the Authorized and AuthorizedWhenInUse statuses set the flag. Every other status
            // clears it, and the availability event fires in all cases.
            if(e.Status == CLAuthorizationStatus.Authorized || e.Status == CLAuthorizationStatus.AuthorizedWhenInUse)
                notified = true;
            else
                notified = false;
            OnLocationServicesAvailabilityChanged();
        }

        private void HandleRegionEntered(object sender, CLRegionEventArgs e)
        {
            if(this.DidEnterRegion != null)
                this.DidEnterRegion(this, new RegionEventArgs(0, 0, 0, e.Region.Identifier) { Region = CircleOf(e.Region.Identifier) });
        }

        private void HandleRegionLeft(object sender, CLRegionEventArgs e)
        {
            if(this.DidLeaveRegion != null)
                this.DidLeaveRegion(this, new RegionEventArgs(0, 0, 0, e.Region.Identifier) { Region = CircleOf(e.Region.Identifier) });
        }

        readonly Dictionary<String, MapKit.MKCircle> circles = new Dictionary<String, MapKit.MKCircle>();

        public void StartReceivingLocationChanges(MapKit.MKCircle circle)
        {
            // The name comes from the circle's identity hash, so passing the same circle again
            // reuses its name and replaces the earlier entries.
            var name = "circle-" + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(circle);
            lock(this.synchronizationToken)
                circles[name] = circle;
            // Continuous updates start here and are not stopped by StopMonitoringForRegion.
            locationManager.StartUpdatingLocation();
            StartMonitoringForRegion(circle.Coordinate.Latitude, circle.Coordinate.Longitude, circle.Radius, name);
        }

        MapKit.MKCircle CircleOf(String regionName)
        {
            MapKit.MKCircle circle;
            lock(this.synchronizationToken)
                return regionName != null && circles.TryGetValue(regionName, out circle) ? circle : null;
        }

        public void StartMonitoringForRegion(Double latitude, Double longitude, Double radius, String regionName)
        {
            var region = new CLRegion(center: new CLLocationCoordinate2D(latitude, longitude), radius: radius, identifier: regionName);
            // A null name skips the bookkeeping, so that region is monitored but cannot be stopped
            // by name. A repeated name replaces the stored region.
            if(regionName != null)
                lock(this.synchronizationToken)
                    this.regionsBeingMonitored[regionName] = region;
            locationManager.StartMonitoring(region);
        }

        public void StopMonitoringForRegion(String regionName)
        {
            // Unknown names are ignored; a null name makes ContainsKey throw
            // ArgumentNullException.
            lock(this.synchronizationToken)
                if(this.regionsBeingMonitored.ContainsKey(regionName))
                {
                    this.locationManager.StopMonitoring(this.regionsBeingMonitored[regionName]);
                    this.regionsBeingMonitored.Remove(regionName);
                }
        }

        /// <summary>
        /// Metres from the last known location to the given one; -1 while there is no fix.
        /// </summary>
        public double DistanceToLocation(double latitude, double longitude)
        {
            if (coordinate == null)
                return -1;
            return Distance(coordinate.Value.Latitude, coordinate.Value.Longitude, latitude, longitude);
        }

        public bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius)
        {
            // Inclusive bound in metres: a point exactly radius metres away counts as inside.
            return Distance(latitude, longitude, regionLatitude, regionLongitude) <= radius;
        }

        /// <summary>
        /// Opens the maps app with directions to the location; false when it can't be opened.
        /// </summary>
        public bool NavigateToLocation(double latitude, double longitude)
        {
            // Invariant culture keeps a decimal point in the coordinates, so 52.5 is written as
            // 52.5 even where the locale uses a comma.
            var url = string.Format(System.Globalization.CultureInfo.InvariantCulture, "http://maps.apple.com/?daddr={0},{1}", latitude, longitude);
            return UIKit.UIApplication.SharedApplication.OpenUrl(new Foundation.NSUrl(url));
        }

        /// <summary>
        /// Great-circle distance in metres between two coordinates.
        /// </summary>
        private static double Distance(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            // Haversine formula on a sphere of mean radius 6371 km. From (0, 0) to (0, 1), dLon is
            // about 0.017453 rad, a is about 0.0000762, and the result is about 111195 metres.
            const double earthRadius = 6371000;
            var dLat = (latitude2 - latitude1) * Math.PI / 180;
            var dLon = (longitude2 - longitude1) * Math.PI / 180;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(latitude1 * Math.PI / 180) * Math.Cos(latitude2 * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return earthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private void OnLocationServicesAvailabilityChanged()
        {
            if(this.LocationServicesAvailabilityChanged != null)
                this.LocationServicesAvailabilityChanged(this, EventArgs.Empty);
        }
    }
}
