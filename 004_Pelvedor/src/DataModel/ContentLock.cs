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
            get { return applicationItem; }
            set
            {
                applicationItem = value;
                if (applicationItem == null)
                {
                    throw new ArgumentNullException("value");
                }
                LockType = applicationItem.ContentLockType;
            }
        }

        /// <summary>
        /// Keyed from the item's own id, so a cipher hash only validates for its own item.
        /// </summary>
        CoffeeEncryption Crypto
        {
            get { return crypto ?? (crypto = new CoffeeEncryption(applicationItem.Id.ToString())); }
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
                // settings; otherwise the raw key is used. Values are stored per item.
                var userBasedKey = Environment.IsDevelopment ?
                                        string.Format("__Developoper_{0}", key) : key;
                var oldValue = applicationSettingsService.Value.LoadValue(userBasedKey, null, applicationItem) as string;
                // Writing a value equal to the stored one is skipped; a null value is always
                // written.
                if (value != null && value.Equals(oldValue))
                {
                    return;
                }
                applicationSettingsService.Value.SaveValue(userBasedKey, value, applicationItem);
            }
        }

        internal event EventHandler DidUnlock;

        /// <summary>
        /// The kinds of lock, as the unlock screen tells them apart; the numbers are those of
        /// Environment.ContentLockType.
        /// </summary>
        internal enum ContentLockKind
        {
            Password = 0x01,
            InAppPurchase = 0x02,
            GpsLocation = 0x03,
            AuthorizationLevel = 0x04,
            QRCode = 0x05,
            LoyaltyScan = 0x06,
            PinCode = 0x07,
            UserGroups = 0x08
        }

        internal ContentLockKind InstanceOf
        {
            get { return (ContentLockKind)LockType; }
        }

        ContentLockDescription description;
        ContentLockCode code;

        /// <summary>
        /// The text the locked page shows above its unlock control (the item's setting
        /// "LockDescription").
        /// </summary>
        internal ContentLockDescription Description
        {
            get { return description ?? (description = new ContentLockDescription(applicationItem["LockDescription"])); }
        }

        /// <summary>
        /// The code that opens the lock (the item's setting "LockCode") and its length.
        /// </summary>
        internal ContentLockCode Code
        {
            get { return code ?? (code = new ContentLockCode { ExpectedValue = applicationItem["LockCode"], NumberOfCharacters = applicationItem["LockCode"]?.Length }); }
        }

        /// <summary>
        /// The image the locked page shows (the item's setting "LockImage").
        /// </summary>
        internal string DefaultImageUrl
        {
            get { return applicationItem["LockImage"]; }
        }

        private ContentLock()
        {
            applicationSettingsService = new Lazy<IApplicationSettingsService>(() => IoC.ServiceLocator.Get<IApplicationSettingsService>());
            applicationService = IoC.ServiceLocator.Get<IApplicationService>();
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
                case Environment.ContentLockType.PinCode:
                    userBoundLock = new PinCodeLock(instance);
                    break;
                case Environment.ContentLockType.GpsLocation:
                    userBoundLock = new GeoLock(instance);
                    break;
                case Environment.ContentLockType.AuthorizationLevel:
                    userBoundLock = new AuthorizationLock(instance);
                    break;
                case Environment.ContentLockType.UserGroups:
                    userBoundLock = new UserGroupLock(instance);
                    break;
                case Environment.ContentLockType.QRCode:
                    userBoundLock = new EnteredCodeLock(instance, "QRCode");
                    break;
                case Environment.ContentLockType.Password:
                    userBoundLock = new EnteredCodeLock(instance, "Password");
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
            string unlockedKey = ContentLockValueKey + applicationItem.Id;
            var unlockedSetting = applicationSettingsService.Value.LoadValue(unlockedKey, null, applicationItem) as string;
            // A missing setting counts as tick 0, so the first unlock always asks the user-bound
            // lock.
            var ticksString = unlockedSetting ?? "0";
            Debug.Assert(long.TryParse(ticksString, out ArgumentStore.SuppressedOutVariable));
            var ticks = long.Parse(ticksString);
            // Ticks are 100-nanosecond units of local time; one second is 10,000,000 ticks.
            var diff = DateTime.Now.Ticks - ticks;
            var lockDuration = applicationService.FindLatestPublishedApplicationInfo(applicationItem.Id).ContentUnlockDuration;
            // Within the allowed duration since the last unlock, the item opens without asking
            // again; otherwise the user-bound lock must succeed.
            if (diff > lockDuration.Ticks)
            {
                var success = UserBoundLock.TryToUnlock(arguments);
                if (success)
                {
                    IsLocked_ = false;
                    // The unlock time is stored only on success, so a failed attempt does not
                    // extend the window.
                    unlockedSetting = DateTime.Now.Ticks.ToString();
                    var key = ContentLockValueKey + applicationItem.Id;
                    applicationSettingsService.Value.SaveValue(key, unlockedSetting, applicationItem);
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
