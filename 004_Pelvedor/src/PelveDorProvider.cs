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
    }
}
