using System;
using System.Collections.Generic;
using Pelvedor.Platform.Location;
using CoreLocation;

namespace Pelvedor.Services
{
    /// <summary>
    /// Wraps CLLocationManager. It forwards region enter and leave events and authorization changes
    /// as platform-neutral events.
    /// </summary>
    [Foundation.Preserve(AllMembers = true)]
    internal class UserLocationService : IUserLocationService
    {
        private CLLocationManager locationManager;

        private CLAuthorizationStatus authorizationStatus;

        private bool notified;

        private readonly Dictionary<String, CLRegion> regionsBeingMonitored;

        private readonly object synchronizationToken;

        public bool LocationServiceIsAvailable
        {
            get;
        }

        public event EventHandler<RegionEventArgs> DidEnterRegion;

        public event EventHandler<RegionEventArgs> DidLeaveRegion;

        public event EventHandler LocationServicesAvailabilityChanged;

        public event EventHandler LocationChanged;

        private CLLocationCoordinate2D? coordinate;

        public CLLocationCoordinate2D? GetCoordinate()
        {
            return coordinate;
        }

        public bool CanOperate()
        {
            return CLLocationManager.LocationServicesEnabled;
        }

        public void RequestLocationChange()
        {
            locationManager.RequestLocation();
        }

        private void HandleLocationsUpdated(object sender, CLLocationsUpdatedEventArgs e)
        {
            if (e.Locations == null || e.Locations.Length == 0)
                return;
            coordinate = e.Locations[e.Locations.Length - 1].Coordinate;
            var handler = LocationChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public UserLocationService() : base()
        {
            locationManager = new CLLocationManager();
            locationManager.AuthorizationChanged += HandleLocationServiceAuthorizationChanged;
            locationManager.RegionEntered += HandleRegionEntered;
            locationManager.RegionLeft += HandleRegionLeft;
            locationManager.LocationsUpdated += HandleLocationsUpdated;

            this.regionsBeingMonitored = new Dictionary<String, CLRegion>();
            this.synchronizationToken = new object();

            // Captured once at construction. It is not updated when authorization changes.
            this.authorizationStatus = CLLocationManager.Status;
        }

        private void HandleLocationServiceAuthorizationChanged(object sender, CLAuthorizationChangedEventArgs e)
        {
            // Only the Authorized status sets the flag. Every other status clears it, and the
            // availability event fires in all cases.
            if(e.Status == CLAuthorizationStatus.Authorized)
                notified = true;
            else
                notified = false;
            OnLocationServicesAvailabilityChanged();
        }

        private void HandleRegionEntered(object sender, CLRegionEventArgs e)
        {
            // Only the region identifier is carried to subscribers.
            var region = new Platform.Location.Region() { Id = e.Region.Identifier };
            if(this.DidEnterRegion != null)
                this.DidEnterRegion(this, new RegionEventArgs(region));
        }

        private void HandleRegionLeft(object sender, CLRegionEventArgs e)
        {
            var region = new Platform.Location.Region() { Id = e.Region.Identifier };
            if(this.DidLeaveRegion != null)
                this.DidLeaveRegion(this, new RegionEventArgs(region));
        }

        public void StartMonitoringForRegion(Double latitude, Double longitude, Double radius, String regionName)
        {
            var region = new CLRegion(center: new CLLocationCoordinate2D(latitude, longitude), radius: radius, identifier: regionName);
            // A region with a null name is still monitored, but it is not tracked, so
            // StopMonitoringForRegion can never stop it.
            if(regionName != null)
                lock(this.synchronizationToken)
                    this.regionsBeingMonitored[regionName] = region;
            locationManager.StartMonitoring(region);
        }

        public void StopMonitoringForRegion(String regionName)
        {
            // Unknown names are ignored. A null name throws from ContainsKey.
            lock(this.synchronizationToken)
                if(this.regionsBeingMonitored.ContainsKey(regionName))
                {
                    this.locationManager.StopMonitoring(this.regionsBeingMonitored[regionName]);
                    this.regionsBeingMonitored.Remove(regionName);
                }
        }

        private void OnLocationServicesAvailabilityChanged()
        {
            if(this.LocationServicesAvailabilityChanged != null)
                this.LocationServicesAvailabilityChanged(this, EventArgs.Empty);
        }
    }
}
