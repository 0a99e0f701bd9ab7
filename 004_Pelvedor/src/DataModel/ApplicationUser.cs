using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using Foundation;

using Pelvedor.DataModel;
using Pelvedor.Extensions;
using Pelvedor.Services;

using Environment = Pelvedor.DataModel.Environment;

namespace Pelvedor.DataModel {
    [DebuggerDisplay("{Token} v{AuthorizationLevel}")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class ApplicationUser : AMObject {
        /// <summary>
        /// This is the key under which the user record is stored.
        /// </summary>
        internal const string StorageKey = "ApplicationUser";

        bool requiresLogin;
        string token;
        int authorizationLevel;
        string fullName;
        string emailAddress;
        string phoneNumber;
        int value;
        bool isCMSUser;

        ApplicationUserAccountLoginProvider provider;
        Dictionary<string, string> tokens;

        public bool RequiresLogin {
            set {
                requiresLogin = value;
            }
        }

        public string Token {
            set {
                token = value;
            }
        }

        public int AuthorizationLevel {
            set {
                authorizationLevel = value;
            }
        }

        public string FullName {
            set {
                fullName = value;
            }
        }

        public string EmailAddress {
            set {
                emailAddress = value;
            }
        }

        public string PhoneNumber {
            set {
                phoneNumber = value;
            }
        }

        public List<Guid> UserGroups { get; set; }

        public int Value {
            set {
                this.value = value;
            }
        }

        public Guid AccountId { get; set; }

        public bool IsCMSUser {
            set {
                isCMSUser = value;
            }
        }

        public ApplicationUserAccountLoginProvider Provider {
            set {
                provider = value;
            }
        }

        internal Dictionary<string, string> Tokens {
            set {
                tokens = value;
            }
        }

        /// <summary>
        /// Both accessors are empty, so subscribing has no effect and no handler is ever called.
        /// </summary>
        internal event EventHandler ApplicationUserDidUpdate {
            add {
            }

            remove {
            }
        }

        internal Environment.AuthorizationLevel Level {
            get {
                // Values at or below None, or not defined in the enum, map to None. For example,
                // -3 or 99 both give None.
                if(authorizationLevel <= (int)Environment.AuthorizationLevel.None || !Enum.IsDefined(typeof(Environment.AuthorizationLevel), authorizationLevel)) {
                    return Environment.AuthorizationLevel.None;
                }

                return (Environment.AuthorizationLevel)authorizationLevel;
            }
        }

        internal string LevelAsString {
            get {
                return GetLevelName();
            }
        }

        internal void SignOut() {
            // Every session field is reset. UserGroups, AccountId, IsCMSUser and Provider are left
            // unchanged.
            requiresLogin = false;
            token = null;
            authorizationLevel = (int)Environment.AuthorizationLevel.None;
            fullName = null;
            emailAddress = null;
            phoneNumber = null;
            value = 0;

            // The shared dictionary is cleared in place, so anyone holding the same instance sees
            // it empty.
            if(tokens != null) {
                tokens.Clear();
            }
        }

        internal void Save() {
        }

        string GetLevelName() {
            // The app initialization token is reported as "System" whatever the stored
            // authorization level is.
            if(token == Servant.AppInitToken) {
                return "System";
            }

            switch(authorizationLevel) {
                case(int)Environment.AuthorizationLevel.None:
                return "None";
                case(int)Environment.AuthorizationLevel.Basic:
                return "Basic";
                case(int)Environment.AuthorizationLevel.Developer:
                return "Developer";
                case(int)Environment.AuthorizationLevel.Management:
                return "Management";
                case(int)Environment.AuthorizationLevel.Publish:
                return "Publish";
            }

            // Levels that are not listed, including undefined values, are reported as "None".
            return "None";
        }
    }
}
