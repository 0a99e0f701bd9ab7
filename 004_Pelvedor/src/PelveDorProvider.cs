using Pelvedor.Services;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// What the app knows about the device it runs on.
    /// </summary>
    internal class PelveDorProvider
    {
        private static readonly PelveDorProvider instance = new PelveDorProvider();

        internal static PelveDorProvider Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The id the server knows this device by: the one set by the app's launch, else the
        /// vendor id of the device.
        /// </summary>
        internal string DeviceId
        {
            get
            {
                var custom = ContextService.Context.CustomDeviceId;
                if (!string.IsNullOrEmpty(custom))
                    return custom;
                var vendorId = UIDevice.CurrentDevice.IdentifierForVendor;
                return vendorId != null ? vendorId.AsString() : string.Empty;
            }
        }

        readonly PreferenceBag preferenceBag = new PreferenceBag();

        /// <summary>
        /// Values kept for the user while the app runs.
        /// </summary>
        internal PreferenceBag PreferenceBag
        {
            get { return preferenceBag; }
        }

        /// <summary>
        /// Where the device is, as the location service last heard; null when it does not know.
        /// </summary>
        internal CoreLocation.CLLocation CurrentCoordinate
        {
            get
            {
                var service = IoC.ServiceLocator.Get<IUserLocationService>();
                var coordinate = service == null ? null : service.GetCoordinate();
                return coordinate == null ? null : new CoreLocation.CLLocation(coordinate.Value.Latitude, coordinate.Value.Longitude);
            }
        }

        /// <summary>
        /// The name and the account id of the user signed in to the application in front.
        /// </summary>
        internal string UserName
        {
            get
            {
                var app = ContextService.Context.GetApplicationOrNull();
                return app == null ? null : app.ApplicationUserInstance.FullName;
            }
        }

        internal string UserIdentity
        {
            get
            {
                var app = ContextService.Context.GetApplicationOrNull();
                return app == null ? null : app.ApplicationUserInstance.AccountId.ToString();
            }
        }

        /// <summary>
        /// Set while a screen holds the app, so motion is not taken as a shake.
        /// </summary>
        internal bool Suspended { get; set; }
    }
}
