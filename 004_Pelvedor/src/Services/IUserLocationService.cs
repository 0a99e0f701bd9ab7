using System.Runtime.CompilerServices;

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
    }
}
