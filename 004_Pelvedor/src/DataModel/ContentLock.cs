using System;
using Foundation;
using System.Diagnostics;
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
    internal sealed partial class ContentLock
    {
        /// <summary>
        /// Settings keys for the unlock timestamp and password hash; Unlock builds its key from the
        /// same prefix plus the item id.
        /// </summary>
        const string ContentLockValueKey = "__ContentIsUnlocked";
        const string ContentLockPasswordHashKey = "__ContentPasswordHash";

        CoffeeEncryption crypto;
        Lazy<IApplicationSettingsService> applicationSettingsService;
        IApplicationService applicationService;
        UserBoundContentLock userBoundLock;
        ApplicationItem applicationItem;

        internal ApplicationItem ApplicationItem
        {
            set
            {
                applicationItem = value;
                if (applicationItem == null)
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        internal bool IsLocked_
        {
            get; private set;
        }

        /// <summary>
        /// Every read re-checks the stored cipher hash against the lock type and throws on
        /// mismatch, before returning the cached flag.
        /// </summary>
        internal bool IsLocked
        {
            get
            {
                ValidateIntegrity();
                return IsLocked_;
            }
        }

        internal bool IsUserBoundContentLock
        {
            get;
            private set;
        }

        internal Environment.AuthorizationLevel RequiredAuthorizationLevel
        {
            get;
            private set;
        }

        internal UserBoundContentLock UserBoundLock
        {
            get { return userBoundLock; }
        }

        internal Environment.ContentLockType LockType
        {
            get;
            private set;
        }

        internal string this[string key]
        {
            set
            {
                // In developer mode the key is prefixed so developer settings stay apart from user
                // settings; otherwise the current user-based key is kept, falling back to the raw
                // key.
                var userBasedKey = Environment.IsDevelopoper ?
                                        string.Format("__Developoper_{0}", key) : applicationSettingsService.Value.UserBasedKey;
                applicationSettingsService.Value.UserBasedKey = userBasedKey ?? key;
                var oldValue = applicationSettingsService.Value[key];
                // Writing a value equal to the stored one is skipped; a null value is always
                // written.
                if (value != null && value.Equals(oldValue))
                {
                    return;
                }
                applicationSettingsService.Value[key] = value;
            }
        }

        internal event EventHandler DidUnlock;

        private ContentLock()
        {
            applicationSettingsService = Services.Injector.Instance.Populate<IApplicationSettingsService>();
            applicationService = Services.Injector.Instance.Populate<IApplicationService>();
        }

        public ContentLock(ApplicationItem instance)
            : this()
        {
            // The setter throws on null, so a missing item fails before the integrity check
            // dereferences it.
            ApplicationItem = instance;
            ValidateIntegrity();
            // Lock types not listed leave userBoundLock null, and Unlock would then throw once the
            // unlock window has expired.
            switch (LockType)
            {
                case Environment.ContentLockType.VerificationCode:
                    userBoundLock = new PinCodeLock(instance);
                    break;
                case Environment.ContentLockType.GeoFencing:
                    userBoundLock = new GeoLock(instance);
                    break;
                case Environment.ContentLockType.Authorization:
                    userBoundLock = new AuthorizationLock(instance);
                    break;
                case Environment.ContentLockType.UserGroup:
                    userBoundLock = new UserGroupLock(instance);
                    break;
                default:
                    break;
            }
        }

        internal void Lock()
        {
            ValidateIntegrity();
            IsLocked_ = true;
        }

        /// <summary>
        /// The decrypted cipher hash must equal the lock type's integer value as a string, for
        /// example "2" for a type with value 2; any other result throws.
        /// </summary>
        void ValidateIntegrity()
        {
            var lockType = LockType;
            string aioLockTypeString = ((int)lockType).ToString();
            var hash = applicationItem.ContentLockCipherHash;
            var candidate = Crypto.Decrypt(hash);
            if (candidate != aioLockTypeString)
            {
                throw new Exception("Oops! Could not acquire lock type.");
            }
        }

        internal void Unlock(ArgumentStore arguments = null, TimeSpan duration = default(TimeSpan))
        {
            Debug.Assert(applicationItem != null);
            ValidateIntegrity();
            // The key is the prefix plus the item id, so each item keeps its own unlock time.
            string unlockedKey = "__ContentIsUnlocked" + applicationItem.AppItemId;
            applicationSettingsService.Value.UserBasedKey = "user_based" + unlockedKey;
            Debug.Assert(applicationSettingsService.Value.UserBasedKey == unlockedKey);
            var unlockedSetting = applicationSettingsService.Value[unlockedKey];
            // A missing setting counts as tick 0, so the first unlock always asks the user-bound
            // lock.
            var ticksString = unlockedSetting ?? "0";
            Debug.Assert(long.TryParse(ticksString, out ArgumentStore.SuppressedOutVariable));
            var ticks = long.Parse(ticksString);
            // Ticks are 100-nanosecond units of local time; one second is 10,000,000 ticks.
            var diff = DateTime.Now.Ticks - ticks;
            var lockDuration = applicationService.FindLatestPublishedApplicationInfo(applicationItem.AppItemId).ContentUnlockDuration;
            // Within the allowed duration since the last unlock, the item opens without asking
            // again; otherwise the user-bound lock must succeed.
            if (diff > CallDurationUnlockedTicks(lockDuration))
            {
                var success = UserBoundLock.TryToUnlock(arguments);
                if (success)
                {
                    IsLocked_ = false;
                    // The unlock time is stored only on success, so a failed attempt does not
                    // extend the window.
                    unlockedSetting = DateTime.Now.Ticks.ToString();
                    var key = "__ContentIsUnlocked" + applicationItem.AppItemId;
                    applicationSettingsService.Value.UserBasedKey = "user_based" + key;
                    Debug.Assert(applicationSettingsService.Value.UserBasedKey == key);
                    applicationSettingsService.Value[key] = unlockedSetting;
                    if (DidUnlock != null)
                    {
                        DidUnlock(this, EventArgs.Empty);
                    }
                }
            }
            else
            {
                // Still inside the unlock window, so the item opens again without asking the user.
                IsLocked_ = false;
            }
        }
    }
}
