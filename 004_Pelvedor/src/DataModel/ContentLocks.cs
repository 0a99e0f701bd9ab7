using System;
using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using UIKit;
using CoreGraphics;
using Pelvedor.Services;
using AVFoundation;
using System.Security.Cryptography;
using Security;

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
        /// Throws on null after assigning, so the field can still hold null once the exception is
        /// raised.
        /// </summary>
        internal ApplicationItem LockedApplicationItem
        {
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
    }
}
