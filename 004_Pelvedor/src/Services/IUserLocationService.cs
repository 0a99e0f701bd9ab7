using System;
using System.Runtime.CompilerServices;
using CoreLocation;

namespace Pelvedor.Services
{
    /// <summary>
    /// Location queries, navigation and region monitoring. Check LocationServiceIsAvailable before
    /// calling the other members.
    /// </summary>
    internal interface IUserLocationService
    {
        bool LocationServiceIsAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        double DistanceToLocation(double latitude, double longitude);

        /// <summary>
        /// Takes a point, a region center and a radius. The unit of the radius is set by the
        /// implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsInRegion(double latitude, double longitude, double regionLatitude, double regionLongitude, double radius);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool NavigateToLocation(double latitude, double longitude);

        /// <summary>
        /// Regions are named so that StopMonitoringForRegion can find them later. Reuse the same
        /// name to stop monitoring.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void StartMonitoringForRegion(double latitude, double longitude, double radius, string regionName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void StopMonitoringForRegion(string regionName);

        /// <summary>
        /// Raised when a requested location arrives.
        /// </summary>
        event EventHandler LocationChanged;

        /// <summary>
        /// The last location received; null while there is no fix.
        /// </summary>
        CLLocationCoordinate2D? GetCoordinate();

        /// <summary>
        /// Whether the device can determine its location.
        /// </summary>
        bool CanOperate();

        /// <summary>
        /// Asks for the current location; LocationChanged is raised when it arrives.
        /// </summary>
        void RequestLocationChange();

        /// <summary>
        /// Raised when the device enters a region monitored with StartMonitoringForRegion.
        /// </summary>
        event EventHandler<RegionEventArgs> DidEnterRegion;

        /// <summary>
        /// Watches the circle: DidEnterRegion and DidLeaveRegion tell of it as their Region.
        /// </summary>
        void StartReceivingLocationChanges(MapKit.MKCircle circle);

        /// <summary>
        /// Raised when the device leaves a region monitored with StartMonitoringForRegion.
        /// </summary>
        event EventHandler<RegionEventArgs> DidLeaveRegion;
    }
}
