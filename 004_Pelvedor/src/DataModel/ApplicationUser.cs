using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using Foundation;

using Pelvedor.DataModel;
using Pelvedor.Services;

using Environment = Pelvedor.Environment;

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
            get { return requiresLogin; }
            set {
                requiresLogin = value;
            }
        }

        public string Token {
            get { return token; }
            set {
                token = value;
            }
        }

        public int AuthorizationLevel {
            get { return authorizationLevel; }
            set {
                authorizationLevel = value;
            }
        }

        public string Name {
            get { return FullName; }
            set { FullName = value; }
        }

        /// <summary>
        /// The user's settings of the widgets, as the backend's columns give them.
        /// </summary>
        internal DataColumnPropertyBag WidgetSettings { get; set; }

        /// <summary>
        /// Keeps the user in the folder (a JSON file), and as the device's user.
        /// </summary>
        internal void SaveToLocalStore(string folder) {
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, StorageKey + ".json"), Newtonsoft.Json.JsonConvert.SerializeObject(new { FullName, Level = Level.ToString() }));
            Save();
        }

        public string FullName {
            get { return fullName; }
            set {
                fullName = value;
            }
        }

        public string EmailAddress {
            get { return emailAddress; }
            set {
                emailAddress = value;
            }
        }

        public string PhoneNumber {
            get { return phoneNumber; }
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
                // Values at or below Unauthorized, or not defined in the enum, map to Unauthorized.
                // For example, -3 or 99 both give Unauthorized.
                if(authorizationLevel <= (int)Environment.AuthorizationLevel.Unauthorized || !Enum.IsDefined(typeof(Environment.AuthorizationLevel), authorizationLevel)) {
                    return Environment.AuthorizationLevel.Unauthorized;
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
            authorizationLevel = (int)Environment.AuthorizationLevel.Unauthorized;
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

        /// <summary>
        /// The user stored on the device for the given account; a user of no or another account
        /// gives the null user.
        /// </summary>
        internal static ApplicationUser FromStorage(Guid userId) {
            var settings = IoC.ServiceLocator.Get<IApplicationSettingsService>();
            var user = settings != null ? settings.LoadApplicationUser() : null;
            if(user == null || (user.AccountId != Guid.Empty && user.AccountId != userId)) {
                return CreateNull();
            }

            return user;
        }

        /// <summary>
        /// A user that is not signed in: no token and the Unauthorized level.
        /// </summary>
        internal static ApplicationUser CreateNull() {
            return new ApplicationUser {
                AuthorizationLevel = (int)Environment.AuthorizationLevel.Unauthorized
            };
        }

        string GetLevelName() {
            // The app initialization token is reported as "System" whatever the stored
            // authorization level is.
            if(token == Servant.AppInitToken) {
                return "System";
            }

            switch(authorizationLevel) {
                case(int)Environment.AuthorizationLevel.Unauthorized:
                return "None";
                case(int)Environment.AuthorizationLevel.Authorized:
                return "Basic";
                case(int)Environment.AuthorizationLevel.PelveDor:
                return "Developer";
                case(int)Environment.AuthorizationLevel.Manager:
                return "Management";
                case(int)Environment.AuthorizationLevel.Boss:
                return "Publish";
            }

            // Levels that are not listed, including undefined values, are reported as "None".
            return "None";
        }

        /// <summary>
        /// The e-mail address (EmailAddress) under the name the registration uses.
        /// </summary>
        public string Email {
            get { return emailAddress; }
            set {
                emailAddress = value;
            }
        }

        /// <summary>
        /// The password a new user chose at registration.
        /// </summary>
        public string NewPassword { get; set; }

        /// <summary>
        /// The phone number (PhoneNumber) under the name the registration uses.
        /// </summary>
        public string Phone {
            get { return phoneNumber; }
            set { phoneNumber = value; }
        }

        /// <summary>
        /// The kind of account the user asks for at registration (e.g. CUSTOMER).
        /// </summary>
        public string AccountType { get; set; } = Pelvedor.CSLA.DataModel.AccessMode.CUSTOMER;

        /// <summary>
        /// The kind of account the user has (e.g. CUSTOMER, EMPLOYEE).
        /// </summary>
        public string UserAccountLevel { get; set; } = Pelvedor.CSLA.DataModel.AccessMode.CUSTOMER;

        internal bool IsCustomer() { return UserAccountLevel == Pelvedor.CSLA.DataModel.AccessMode.CUSTOMER; }

        internal bool IsManager() { return UserAccountLevel == Pelvedor.CSLA.DataModel.AccessMode.MANAGER; }

        /// <summary>
        /// The token the portal gave the signed-in user (Token); empty for a guest.
        /// </summary>
        internal string UserAccessToken { get { return Token; } }

        internal Guid ApplicationUserId { get { return Identifier; } }

        /// <summary>
        /// The user's coupons (their codes), as the card last loaded them.
        /// </summary>
        internal List<string> Coupons { get; set; } = new List<string>();

        /// <summary>
        /// Set when coupons came in that the card screen has not shown yet.
        /// </summary>
        internal bool CouponsAreDirty { get; set; }

        /// <summary>
        /// The kinds of users of the loyalty card.
        /// </summary>
        internal enum UserType { Customer, Employee }

        /// <summary>
        /// The user's kind: an employee or a manager account is an employee.
        /// </summary>
        internal UserType Type {
            get { return UserAccountLevel == Pelvedor.CSLA.DataModel.AccessMode.CUSTOMER ? UserType.Customer : UserType.Employee; }
        }

        /// <summary>
        /// The user's standing in the loyalty programme; null until the card was read.
        /// </summary>
        internal CustomerInfo CustomerInfo { get; set; }

        /// <summary>
        /// The items of the app the user sees.
        /// </summary>
        internal List<ApplicationItem> ApplicationItems {
            get { return ContextService.Context.Application.ApplicationItems; }
        }

        /// <summary>
        /// Whether a change of the user's campaigns of the type waits to be applied.
        /// </summary>
        internal bool IsCampaignAppItemUpdated(CMSListContent.CMSCampaignType type) {
            return PendingCampaignUpdates.Contains(type);
        }

        internal HashSet<CMSListContent.CMSCampaignType> PendingCampaignUpdates { get; } = new HashSet<CMSListContent.CMSCampaignType>();

        /// <summary>
        /// The user of the application in front; the null user when no application is.
        /// </summary>
        internal static ApplicationUser CurrentApplicationUser {
            get { return ContextService.Context.GetCurrentUser() ?? CreateNull(); }
        }

        /// <summary>
        /// Signed in: the user holds a token and a level above Unauthorized.
        /// </summary>
        internal bool IsLoggedIn {
            get { return !string.IsNullOrEmpty(token) && Level != Environment.AuthorizationLevel.Unauthorized; }
        }

        internal Guid Identifier {
            get { return AccountId; }
        }

        internal string UserName {
            get { return fullName; }
        }

        /// <summary>
        /// The user's fields by name, as a layout shows them.
        /// </summary>
        internal Dictionary<string, string> CachedFieldValues {
            get {
                return new Dictionary<string, string> {
                    { "FullName", FullName },
                    { "EmailAddress", EmailAddress },
                    { "PhoneNumber", PhoneNumber },
                    { "GarlaZaFullName", FullName },
                    { "GarlaZaExternalUserID", Identifier.ToString() },
                };
            }
        }

        /// <summary>
        /// Raised when a field of the user changes.
        /// </summary>
        internal event EventHandler OnFieldUpdate;

        /// <summary>
        /// The user's fields by name (those of <see cref="CachedFieldValues"/>).
        /// </summary>
        internal Dictionary<string, string> Properties {
            get { return CachedFieldValues; }
        }

        /// <summary>
        /// The user as an entity that records relate to: its identity is the user's account id.
        /// </summary>
        internal Entity Entity {
            get { return new Entity(Identifier.ToString()); }
        }

        /// <summary>
        /// The user's notes record: the row of the attendees' notes list related to the user; null while the user has none.
        /// </summary>
        internal CMSListContent Notes {
            get {
                var notesWidgets = AMBase.Dependency.Resolve<ApplicationItem>().GetWidgetsByName("__AttendeesNotes");
                var notes = notesWidgets.Count > 0 ? notesWidgets[0].ApplicationItem.DataSource?.ObjectList : null;
                return notes == null ? null : System.Linq.Enumerable.FirstOrDefault(notes, note => note.RelatedEntityID == Entity.Identity.ID);
            }
        }

        /// <summary>
        /// The name of the content structure users are kept under.
        /// </summary>
        internal static string ItemTypeName {
            get { return "ApplicationUser"; }
        }

        /// <summary>
        /// Posts the text as a message from this user to the messaging server's address. Chat is a
        /// paid feature: while the application's chat is not enabled (a paid purchase), nothing is
        /// posted and the message fails.
        /// </summary>
        internal MessageSendResult SendMessage(HttpService httpService, string url, string text) {
            var application = ContextService.Context.GetApplicationOrNull();
            if (application == null || !application.IsChatEnabled)
                return new MessageSendResult(false);
            try {
                httpService.Post(url + "&user=" + Uri.EscapeDataString(Identifier.ToString()), text);
                return new MessageSendResult(true);
            }
            catch (System.Net.WebException exception) {
                Debug.Warning("Message not sent: {0}", exception.Message);
                return new MessageSendResult(false);
            }
        }

        /// <summary>
        /// The account providers the user can sign in with (the app's own e-mail sign-in and the
        /// external ones the application enables); empty when none is known.
        /// </summary>
        internal IEnumerable<ApplicationUserAccountLoginProvider> LoginProvider {
            get {
                var service = IoC.ServiceLocator.Get<IApplicationUserAccountService>() as ApplicationUserAccountService;
                return (IEnumerable<ApplicationUserAccountLoginProvider>)service?.ReadSupportedLoginProvidersIfNeeded() ?? new ApplicationUserAccountLoginProvider[0];
            }
        }

        /// <summary>
        /// Signed in with a level above Unauthorized.
        /// </summary>
        internal bool IsAuthenticatedAndAuthorized {
            get { return IsLoggedIn; }
        }

        /// <summary>
        /// True when the user is signed in; otherwise the log-in screen opens and the answer is
        /// whether the user signs in there.
        /// </summary>
        internal async System.Threading.Tasks.Task<bool> Authenticate(Type loginProviderType) {
            var service = IoC.ServiceLocator.Get<IApplicationUserAccountService>();
            if (IsLoggedIn || service == null) {
                return IsLoggedIn;
            }

            return await service.IsInRoleAsync(Environment.AuthorizationLevel.Authorized)
                || await ((service as ApplicationUserAccountService)?.LoginPopupResult ?? System.Threading.Tasks.Task.FromResult(false));
        }

        /// <summary>
        /// Signs the user off at the account service.
        /// </summary>
        internal System.Threading.Tasks.Task Logout(Type loginProviderType) {
            var service = IoC.ServiceLocator.Get<IApplicationUserAccountService>();
            return service == null ? System.Threading.Tasks.Task.FromResult(0) : service.LogOffAsync();
        }
}
}
