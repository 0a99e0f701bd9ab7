using System;
using System.Linq;
using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using UIKit;
using CoreGraphics;
using Pelvedor.Services;
using AVFoundation;
using System.Security.Cryptography;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// Base of the per-type locks created by ContentLock; each subclass decides how to unlock and
    /// whether first-time user setup is needed.
    /// </summary>
    abstract class UserBoundContentLock
    {
        abstract internal bool RequiredInitialUserSetup
        {
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        abstract internal bool IsLocked();

        [MethodImpl(MethodImplOptions.NoInlining)]
        abstract internal bool TryToUnlock(ArgumentStore arguments);

        [MethodImpl(MethodImplOptions.NoInlining)]
        abstract internal bool PerformInitialSetup(ArgumentStore arguments);

        private ApplicationItem lockedApplicationItem;

        /// <summary>
        /// Set by a successful TryToUnlock; IsLocked reports its inverse.
        /// </summary>
        protected bool unlocked;

        /// <summary>
        /// The user signed in to the running app, else the one stored by the settings service, or
        /// null when there is none.
        /// </summary>
        protected static ApplicationUser CurrentUser
        {
            get
            {
                var signedIn = ContextService.Context.GetCurrentUser();
                if (signedIn != null && signedIn.Token != null)
                    return signedIn;
                var settings = IoC.ServiceLocator.Get<IApplicationSettingsService>();
                return settings != null ? settings.LoadApplicationUser() : null;
            }
        }

        /// <summary>
        /// Throws on null after assigning, so the field can still hold null once the exception is
        /// raised.
        /// </summary>
        internal ApplicationItem LockedApplicationItem
        {
            get { return lockedApplicationItem; }
            set
            {
                lockedApplicationItem = value;
                if (lockedApplicationItem == null)
                {
                    throw new ArgumentNullException("value");
                }
            }
        }
    }

    sealed partial class GeoLock : UserBoundContentLock
    {
        bool enabled;
        double lat, lng, radius;

        /// <summary>
        /// Location locks need a user setup step before the first unlock.
        /// </summary>
        internal override bool RequiredInitialUserSetup
        {
            get { return true; }
        }

        public GeoLock(ApplicationItem item)
        {
            LockedApplicationItem = item;
        }

        internal override bool IsLocked()
        {
            return !unlocked;
        }

        /// <summary>
        /// The device position comes in as LATITUDE and LONGITUDE; it unlocks when it lies within
        /// the fence's radius (metres) of its centre.
        /// </summary>
        internal override bool TryToUnlock(ArgumentStore arguments)
        {
            if (!enabled || arguments == null || arguments["Latitude"] == null || arguments["Longitude"] == null)
            {
                return false;
            }
            var deviceLat = Convert.ToDouble(arguments["Latitude"], System.Globalization.CultureInfo.InvariantCulture);
            var deviceLng = Convert.ToDouble(arguments["Longitude"], System.Globalization.CultureInfo.InvariantCulture);
            unlocked = DistanceInMeters(lat, lng, deviceLat, deviceLng) <= radius;
            return unlocked;
        }

        /// <summary>
        /// Sets the fence from LATITUDE, LONGITUDE and RADIUS; the lock stays disabled when one is
        /// missing.
        /// </summary>
        internal override bool PerformInitialSetup(ArgumentStore arguments)
        {
            if (arguments == null || arguments["Latitude"] == null || arguments["Longitude"] == null || arguments["Radius"] == null)
            {
                return false;
            }
            lat = Convert.ToDouble(arguments["Latitude"], System.Globalization.CultureInfo.InvariantCulture);
            lng = Convert.ToDouble(arguments["Longitude"], System.Globalization.CultureInfo.InvariantCulture);
            radius = Convert.ToDouble(arguments["Radius"], System.Globalization.CultureInfo.InvariantCulture);
            enabled = true;
            return true;
        }

        static double DistanceInMeters(double lat1, double lng1, double lat2, double lng2)
        {
            const double earthRadius = 6371000d;
            var dLat = (lat2 - lat1) * Math.PI / 180d;
            var dLng = (lng2 - lng1) * Math.PI / 180d;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(lat1 * Math.PI / 180d) * Math.Cos(lat2 * Math.PI / 180d) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return earthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }

    sealed partial class PinCodeLock : UserBoundContentLock
    {
        const string PinCodeLockValueKey = "__Protected__PinCode";
        readonly Services.IApplicationSettingsService applicationSettingsService;
        readonly CoffeeEncryption pinCodeCrypto;

        /// <summary>
        /// PIN locks need the user to set a code before the first unlock.
        /// </summary>
        internal override bool RequiredInitialUserSetup
        {
            get { return true; }
        }

        internal string PassCode
        {
            get; private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PinCodeLock(ApplicationItem lockedContentApplicationItem)
        {
            LockedApplicationItem = lockedContentApplicationItem;
            applicationSettingsService = IoC.ServiceLocator.Get<Services.IApplicationSettingsService>();
            pinCodeCrypto = new CoffeeEncryption(lockedContentApplicationItem.Id.ToString());
            PassCode = applicationSettingsService?.LoadValue(PinCodeLockValueKey, null, lockedContentApplicationItem, pinCodeCrypto) as string;
        }

        internal override bool IsLocked()
        {
            return !unlocked;
        }

        /// <summary>
        /// Unlocks when PINCODE equals the code stored by PerformInitialSetup.
        /// </summary>
        internal override bool TryToUnlock(ArgumentStore arguments)
        {
            var entered = arguments != null ? arguments["PinCode"] as string : null;
            unlocked = !string.IsNullOrEmpty(PassCode) && entered == PassCode;
            return unlocked;
        }

        /// <summary>
        /// Stores PINCODE, encrypted, as the item's code.
        /// </summary>
        internal override bool PerformInitialSetup(ArgumentStore arguments)
        {
            var code = arguments != null ? arguments["PinCode"] as string : null;
            if (string.IsNullOrEmpty(code) || applicationSettingsService == null)
            {
                return false;
            }
            applicationSettingsService.SaveValue(PinCodeLockValueKey, code, LockedApplicationItem, pinCodeCrypto);
            PassCode = code;
            return true;
        }
    }

    sealed partial class AuthorizationLock : UserBoundContentLock
    {
        int RequiredLevel;

        /// <summary>
        /// Authorization locks need no user setup; the required level comes from the item.
        /// </summary>
        internal override bool RequiredInitialUserSetup
        {
            get { return false; }
        }
        
        public AuthorizationLock(ApplicationItem item)
        {
            LockedApplicationItem = item;
            // The level is read once here, so later changes to the item do not reach this lock.
            RequiredLevel = item.LockAuthorizationLevel;
        }

        internal override bool IsLocked()
        {
            return !unlocked;
        }

        /// <summary>
        /// Unlocks when the signed-in user's level is at least the required level.
        /// </summary>
        internal override bool TryToUnlock(ArgumentStore arguments)
        {
            var user = CurrentUser;
            unlocked = user != null && (int)user.Level >= RequiredLevel;
            return unlocked;
        }

        internal override bool PerformInitialSetup(ArgumentStore arguments)
        {
            return true;
        }
    }

    sealed partial class UserGroupLock : UserBoundContentLock
    {
        /// <summary>
        /// User-group locks need no user setup.
        /// </summary>
        internal override bool RequiredInitialUserSetup
        {
            get { return false; }
        }

        public UserGroupLock(ApplicationItem item)
        {
            LockedApplicationItem = item;
        }

        internal override bool IsLocked()
        {
            return !unlocked;
        }

        /// <summary>
        /// Unlocks when the signed-in user belongs to one of the item's lock groups.
        /// </summary>
        internal override bool TryToUnlock(ArgumentStore arguments)
        {
            var user = CurrentUser;
            var groups = LockedApplicationItem.LockUserGroups;
            unlocked = user != null && user.UserGroups != null && groups != null && user.UserGroups.Any(groups.Contains);
            return unlocked;
        }

        internal override bool PerformInitialSetup(ArgumentStore arguments)
        {
            return true;
        }
    }

    /// <summary>
    /// A lock that learns its code (PINCODE, the lock's code) before the first unlock and opens
    /// when the argument of its kind holds that code: the scanned QRCODE of a QR lock, the entered
    /// PASSWORD of a password lock.
    /// </summary>
    sealed class EnteredCodeLock : UserBoundContentLock
    {
        readonly string argumentName;
        string code;

        internal override bool RequiredInitialUserSetup
        {
            get { return true; }
        }

        public EnteredCodeLock(ApplicationItem item, string argumentName)
        {
            LockedApplicationItem = item;
            this.argumentName = argumentName;
        }

        internal override bool IsLocked()
        {
            return !unlocked;
        }

        internal override bool TryToUnlock(ArgumentStore arguments)
        {
            var entered = arguments != null ? arguments[argumentName] as string : null;
            unlocked = !string.IsNullOrEmpty(code) && entered == code;
            return unlocked;
        }

        internal override bool PerformInitialSetup(ArgumentStore arguments)
        {
            code = arguments != null ? arguments["PinCode"] as string : null;
            return !string.IsNullOrEmpty(code);
        }
    }
}
