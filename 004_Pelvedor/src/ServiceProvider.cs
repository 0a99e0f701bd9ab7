/*
 * Holds the authorization state of one application item's data provider and sends parameter values
 * to the right store. The item's authorization parameters are read once into a cached list, which
 * drives the provider type, the login check, the name indexer and the writes.
 * SetAuthorizationParameterValue is the main write path. It clamps numeric values and stores them
 * by parameter kind, either in static session values shared by all providers or in runtime
 * settings. It then copies the value to mapped output parameters and, with a shared data model,
 * pushes it to the database. Token responses and output values enter through
 * ProcessAuthorizationToken, ProcessOutputParameterValues and SaveOutputParameter, which end in
 * that write path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Pelvedor.DataModel;
using Foundation;


namespace Pelvedor
{
    [DebuggerDisplay("{ApplicationItem.Caption} [{ApplicationItem.IdDbg}]")]
    [Preserve(AllMembers = true)] // inheritance of service provider in ios !
    internal partial class ServiceProvider
    {
        /// <summary>
        /// Lazily filled from ApplicationItem.ListAuthorizationParameter on first access, and set
        /// back to null by ReloadDataProviderAuthorizationParameters so that the next access reads
        /// the list again.
        /// </summary>
        private ReadOnlyCollection<WSInputParameter> dataProviderAuthorizationParameters;
        /// <summary>
        /// Names of the output parameters, built once by ProcessOutputParameterValues and reused on
        /// every later call.
        /// </summary>
        private ReadOnlyCollection<string> outputParameters;
        private ApplicationItem item;

        internal ApplicationItem ApplicationItem
        {
            get { return this.item; }
            private set { this.item = value; }
        }

        /// <summary>
        /// The client code the provider was published for, and the client code (as text) of the
        /// provider an item was published under.
        /// </summary>
        internal int ClientIdentification { get; set; }

        /// <summary>
        /// ClearAuthorization reads this value from a parameter's DataProvider, and clears a plain
        /// authorization parameter's session value only when it is non-empty.
        /// </summary>
        internal string LocalIdentification { get; set; }

        /// <summary>
        /// The authorization parameter values of the provider, and those of the session, shared by
        /// all providers; both kept in memory.
        /// </summary>
        internal ParameterValues AuthorizationParameters { get; } = new ParameterValues();

        /// <summary>
        /// Static, so one instance serves every provider. Values written under a parameter name by
        /// one provider can be read under that name by any other.
        /// </summary>
        internal static ParameterValues SessionParameters { get; } = new ParameterValues();

        /// <summary>
        /// Filled on the first read and kept after that, so later changes to the item's list stay
        /// unseen until a reload clears the cache.
        /// </summary>
        internal ReadOnlyCollection<WSInputParameter> DataProviderAuthorizationParameters =>
            this.dataProviderAuthorizationParameters ?? (this.dataProviderAuthorizationParameters =
                this.ApplicationItem.ListAuthorizationParameter.
                    ToList().AsReadOnly());

        internal string PelveDorServiceUrl
        {
            get
            {
                var serviceContext = PublicConfiguration.WebServiceRelays.ServiceContext;
                // Finds the service context's input parameter by a fixed id and returns this
                // provider's value under that parameter's name. The result is null when there is
                // no context, no such parameter, or a value that is not a string.
                var item = serviceContext?.InputParameters.FirstOrDefault(x => x.Id == new Guid("59b46bf0-4e65-4923-acb9-f16f3ae699ad"));
                return item != null ? this.AuthorizationParameters[item.Name] as string : null;
            }
        }

        internal bool IsUserInteractionRequired
        {
            get
            {
                // Is user login/password required?
                var tokenParameter = this.DataProviderAuthorizationParameters.FirstOrDefault(t =>
                        t.InputParameterType == WSInputParameterType.OAuth2AccessToken ||
                        t.InputParameterType == WSInputParameterType.OAuthAccessToken ||
                        t.InputParameterType == WSInputParameterType.OAuth2AuthorizationCode);
                // Interaction is needed when no token-type parameter exists at all, or when the
                // first one has no stored ParameterValue; for example, an OAuth2AccessToken
                // parameter with an empty value gives true. The value is looked up again through
                // the name indexer, which returns the first parameter with that name.
                return tokenParameter == null ||
                    string.IsNullOrEmpty(this[tokenParameter.Name]?.ParameterValue);
            }
        }

        /// <summary>
        /// The checks run in order and the first hit wins. OAuth1 parameters (authorization URL or
        /// OAuth1 access token) come first, then any OAuth2 parameter, then a RegistrationToken,
        /// which also maps to OAuth2; anything else is NoAuthentication. A list holding both
        /// OAuthAccessToken and OAuth2ClientId is therefore OAuth1.
        /// </summary>
        internal Environment.ServiceProviderType Type =>
            this.DataProviderAuthorizationParameters.FirstOrDefault(t =>
                        t.InputParameterType == WSInputParameterType.OAuthAuthorizationUrl ||
                        t.InputParameterType == WSInputParameterType.OAuthAccessToken) != null ?
                        Environment.ServiceProviderType.OAuth1 :
                        this.DataProviderAuthorizationParameters.FirstOrDefault(t =>
                        t.InputParameterType == WSInputParameterType.OAuth2AccessToken ||
                        t.InputParameterType == WSInputParameterType.OAuth2ClientId ||
                        t.InputParameterType == WSInputParameterType.OAuth2ClientSecret ||
                        t.InputParameterType == WSInputParameterType.OAuth2AuthorizationFilterUri ||
                        t.InputParameterType == WSInputParameterType.OAuth2AuthorizationCode) != null ?
                        Environment.ServiceProviderType.OAuth2 :
                        this.DataProviderAuthorizationParameters.FirstOrDefault(
                            w => w.InputParameterType == WSInputParameterType.RegistrationToken) != null ?
                            Environment.ServiceProviderType.OAuth2 : Environment.ServiceProviderType.NoAuthentication;

        #region Indexer ================================================================================================
        /// <summary>
        /// Exact, case-sensitive match on Name; returns null when no parameter has that name.
        /// </summary>
        internal WSInputParameter this[string authorizationParameterName] =>
            this.DataProviderAuthorizationParameters.FirstOrDefault(w => w.Name == authorizationParameterName);
        #endregion

        #region Constructors ===========================================================================================
        /// <summary>
        /// Leaves ApplicationItem null, so the item-based members cannot be used on such an
        /// instance.
        /// </summary>
        private ServiceProvider()
        { }

        public ServiceProvider(ApplicationItem applicationItem) : base()
        {
            this.ApplicationItem = applicationItem;
        }

        /// <summary>
        /// Copies only the application item. AuthorizationParameters and both caches start empty in
        /// the new instance.
        /// </summary>
        protected ServiceProvider(ServiceProvider serviceProvider)
        {
            this.ApplicationItem = serviceProvider.ApplicationItem;
        }
        #endregion

        #region OAuth2 Services ========================================================================================
        #region Authorization ==========================================================================================
        /// <summary>
        /// Session authorization parameters go back to their default through the full write path.
        /// Content parameters also get their default, but with directValue false, so the
        /// shared-model database step is skipped. Plain authorization parameters are only removed
        /// from the shared session values, and only when their data provider has a local
        /// identification. Other kinds are left as they are.
        /// </summary>
        internal void ClearAuthorization()
        {
            foreach (var parameter in this.DataProviderAuthorizationParameters)
            {
                var name = parameter.Name;
                var authorizationKey = parameter.DataProvider?.LocalIdentification;
                switch (parameter.InputParameterKind)
                {
                    case InputParameterKind.SessionAuthorizationParameter:
                        // restore default
                        this.SetAuthorizationParameterValue(name, parameter.DefaultValue);
                        break;

                    case InputParameterKind.ContentParameter:
                        // saves in IM db
                        this.SetAuthorizationParameterValue(name, parameter.DefaultValue, false);
                        break;

                    case InputParameterKind.AuthorizationParameter:
                        if (!string.IsNullOrEmpty(authorizationKey))
                        {
                            SessionParameters.Clear(name);
                        }
                        break;
                }
            }
        }

        private void Initialize()
        {
            if (this.Type != Environment.ServiceProviderType.NoAuthentication)
            {
                // Providers without authentication skip loading, so their AuthorizationParameters
                // stay empty.
                this.AuthorizationParameters.Load(this.ApplicationItem.AuthorizationParameters);
            }
        }

        /// <summary>
        /// Empty hook; subclasses override it to load a parameter's stored value.
        /// </summary>
        protected virtual void LoadAuthorizationParamterValue(ref WSInputParameter paramter)
        { }

        /// <summary>
        /// The refresh token is stored before the access token. Each value goes to the first
        /// parameter of the matching type, and when no such parameter exists the value is dropped.
        /// </summary>
        internal void ProcessAuthorizationToken(Dictionary<string, string> parameters)
        {
            // Refresh token
            if (parameters.ContainsKey("refresh_token"))
            {
                var parameter = this.DataProviderAuthorizationParameters.FirstOrDefault(t => t.InputParameterType == WSInputParameterType.OAuth2RefreshToken);
                if (parameter != null)
                {
                    this.SetAuthorizationParameterValue(parameter.Name, parameters["refresh_token"]);
                }
            }
            // Access token 
            if (parameters.ContainsKey("access_token"))
            {
                var parameter = this.DataProviderAuthorizationParameters.FirstOrDefault(t =>
                    t.InputParameterType == WSInputParameterType.OAuth2AccessToken
                    || t.InputParameterType == WSInputParameterType.OAuthAccessToken);
                if (parameter != null)
                {
                    this.SetAuthorizationParameterValue(parameter.Name, parameters["access_token"]);
                }
            }
        }

        /// <summary>
        /// Null or empty token fields are skipped, so a response without a new refresh token leaves
        /// the stored one in place.
        /// </summary>
        internal void ProcessAuthorizationToken(WSAuthorizationToken token)
        {
            // Refresh token
            if (!String.IsNullOrEmpty(token.RefreshToken))
            {
                var paramter = this.DataProviderAuthorizationParameters.FirstOrDefault(t => t.InputParameterType == WSInputParameterType.OAuth2RefreshToken);
                if (paramter != null)
                {
                    this.SetAuthorizationParameterValue(paramter.Name, token.RefreshToken);
                }
            }
            // Access token 
            if (!String.IsNullOrEmpty(token.AccessToken))
            {
                var paramter = this.DataProviderAuthorizationParameters.FirstOrDefault(t =>
                    t.InputParameterType == WSInputParameterType.OAuth2AccessToken
                    || t.InputParameterType == WSInputParameterType.OAuthAccessToken);
                if (paramter != null)
                {
                    this.SetAuthorizationParameterValue(paramter.Name, token.AccessToken);
                }
            }
        }

        private void ReadDataProviderAuthorizationParameters()
        {
            // Falls back to the latest published application info from the application service
            // when the item carries none; both may be null, and ReadAppData then receives null
            // arguments.
            ApplicationInfo currentApplication = this.ApplicationItem.ApplicationInfo ??
                IoC.ServiceLocator.Get<Services.IApplicationService>()?.FindLatestPublishedApplicationInfo(this.ApplicationItem.Id);
            CMSHelper.ReadAppData(this.ApplicationItem.Id, currentApplication, currentApplication?.getAuthorizationConfiguration());
        }

        /// <summary>
        /// The cache is cleared before the re-read, so the next access to
        /// DataProviderAuthorizationParameters builds the list from the freshly read data.
        /// </summary>
        internal void ReloadDataProviderAuthorizationParameters()
        {
            // Refresh all member 
            this.dataProviderAuthorizationParameters = null;
            // Get new value from database
            this.ReadDataProviderAuthorizationParameters();
        }

        /// <summary>
        /// Empty hook, called from the shared-data-model step of SetAuthorizationParameterValue;
        /// subclasses override it to persist the parameter.
        /// </summary>
        protected virtual void SaveAuthorizationParameterValue(WSInputParameter parameter)
        { }

        internal void SetAuthorizationParameterValue(string parameterName, object value, bool directValue = true)
        {
            var authorizationParameter = this.DataProviderAuthorizationParameters.FirstOrDefault(w => w.Name == parameterName);
            if (authorizationParameter == null)
            {
                // An unknown parameter name makes the whole call a no-op: nothing is stored and no
                // output mapping runs.
                return;
            }

            // Check bounds
            var decimalValue = UICommandAuthorizeDataProvider.ToDecimal(value);
            // When the value converts to a decimal, it is clamped to whichever bounds convert.
            // With MinimalValue 1, MaximalValue 10 and value 25, decimalValue becomes 10 and value
            // becomes the string "10".
            if (decimalValue != null)
            {
                var min = UICommandAuthorizeDataProvider.ToDecimal(authorizationParameter.MinimalValue);
                decimalValue = (min != null && decimalValue < min) ? min : decimalValue;

                var max = UICommandAuthorizeDataProvider.ToDecimal(authorizationParameter.MaximalValue);
                decimalValue = (max != null && decimalValue > max) ? max : decimalValue;

                // After this, a numeric input is a string, so the later 'value as string' casts
                // keep it. A non-string value that does not convert becomes null in those casts.
                value = decimalValue.Value.ToString(CultureInfo.InvariantCulture);
            }

            // Save to database
            switch (authorizationParameter.InputParameterKind)
            {
                case InputParameterKind.AuthorizationParameter:
                    // Plain authorization parameters live only in the static session values, so
                    // every provider sees them under this name.
                    SessionParameters[authorizationParameter.Name] = value as string;
                    CMSHelper.SaveSetting(authorizationParameter.AuthorizationKey, this.ApplicationItem.AppId, "");
                    break;

                case InputParameterKind.ImportParameter:
                    // Default value is not updateable
                    if (this.ApplicationItem.IsDefaultValue(parameterName))
                    {
                        // A value the item reports as default is left as it is, and the save is
                        // skipped.
                        break;
                    }
                    // Save to DB
                    RuntimeSettings.Save(authorizationParameter.Id, this.ApplicationItem.Id, RuntimeSettingKind.ApplicationItemAuthorizationParameter, value, (int)authorizationParameter.InputParameterType);
                    break;

                case InputParameterKind.SessionAuthorizationParameter:
                    // Default value is not updateable
                    if (this.ApplicationItem.IsDefaultValue(parameterName))
                    {
                        break;
                    }
                    // Save locally
                    RuntimeSettings.Save(authorizationParameter.Id, this.ApplicationItem.Id, RuntimeSettingKind.ApplicationItemAuthorizationParameter, value, (int)authorizationParameter.InputParameterType);
                    break;

                case InputParameterKind.ContentParameter:
                // These two kinds are saved with the extra flag and also update the parameter's
                // in-memory ParameterValue. Within this method, this is the only branch that
                // assigns ParameterValue.
                case InputParameterKind.ConstantParameter:
                    // Default value is not updateable
                    if (this.ApplicationItem.IsDefaultValue(parameterName))
                    {
                        break;
                    }
                    // Save to Build/IM db
                    RuntimeSettings.Save(authorizationParameter.Id, this.ApplicationItem.Id, RuntimeSettingKind.ApplicationItemAuthorizationParameter, value, (int)authorizationParameter.InputParameterType, true);
                    authorizationParameter.ParameterValue = value as string;
                    break;

                default:
                    // Unknown kinds are only logged; the output mapping and the database step
                    // below still run.
                    Debug.WriteLine("ERROR: InputParameterKind not defined");
                    break;
            }

            // Pass memory to output values
            var outputParameter = this.ApplicationItem.ListMappingOutputParameter.Where(w => w.ExternalParameterId == authorizationParameter.Id).ToList();
            // Every mapped output parameter whose ExternalParameterId is this parameter's Id gets
            // the value under its InternalName. SaveOutputParameter then calls back into this
            // method under the standard name, so a parameter with that name, if any, is set too.
            if (outputParameter.Any())
            {
                // Save output values
                outputParameter.ForEach(option => SessionParameters[option.InternalName] = value as string);
                // Fore Authorization code flow
                this.SaveOutputParameter(authorizationParameter.StandardParameterName, value as string);
            }
            // Nothing is equal to null values
            else if (authorizationParameter.InputParameterKind == InputParameterKind.SessionAuthorizationParameter && value == null)
            {
                // Without a mapping, a session authorization parameter set to null still passes
                // null on under its standard name.
                this.SaveOutputParameter(authorizationParameter.StandardParameterName, null);
            }

            // Update the Input Parameter
            if (EnvironmentSettings.HasSharedDataModel && directValue)
            {
                // Needs both a shared data model and directValue. Calls with directValue false,
                // from ClearAuthorization for content parameters and from SaveOutputParameter for
                // client id and secret, skip this block.
                if (WSInputParameterType.OAuth2AccessToken == authorizationParameter.InputParameterType ||
                    WSInputParameterType.OAuthAccessToken == authorizationParameter.InputParameterType ||
                    WSInputParameterType.OAuth2RefreshToken == authorizationParameter.InputParameterType)
                {
                    // Token types spread to every authorization-kind parameter of the same type:
                    // each is put in the session values, passed to the save hook and updated in
                    // the database. Other types update only this parameter.
                    var parameterList = WSInputParameter.ReadList(authorizationParameter.InputParameterType, InputParameterKind.AuthorizationParameter);
                    parameterList.ForEach(e =>
                    {
                        SessionParameters[e.Name] = value as string;

                        // Save to DB
                        this.SaveAuthorizationParameterValue(e);

                        // Update ValteDex
                        DbManager.Update(e);
                    });
                }
                else
                {
                    // Save to DB
                    this.SaveAuthorizationParameterValue(authorizationParameter);

                    // Update ValteDex
                    DbManager.Update(authorizationParameter);
                }
            }
        }

        internal void ProcessOutputParameterValues(Dictionary<string, string> values)
        {
            // Only OAuth1 and OAuth2 providers handle output values; every other type returns at
            // once.
            if (this.Type != Environment.ServiceProviderType.OAuth1 && this.Type != Environment.ServiceProviderType.OAuth2)
            {
                return;
            }

            // Delete global values
            if (this.OutputParameters == null)
            {
                // Get a list of all output parameter names
                var names = this.ApplicationItem.ImportParameters.Select(s => s.UriNames())
                    .Where(w => !string.IsNullOrEmpty(w))
                    .Aggregate(new List<string>(), (a, l) => { a.AddRange(l?.Split(',', '{', '}')); return a; })
                    .Select(s => s.Trim())
                    .Where(w => !string.IsNullOrEmpty(w))
                    .Distinct();
                // Names come from the import parameters' URI names, split on commas and braces,
                // trimmed, and kept once each after empty parts are dropped. For example,
                // "{code},{state}" splits into "", "code", "", "", "state", "" and yields code and
                // state.
                this.OutputParameters = new ReadOnlyCollection<string>(names.ToList());
            }

            // Save the new one
            var keys = values.Keys.Intersect(this.OutputParameters);
            // Only keys that are known output names are used. Each is written to the current
            // session and then through SaveOutputParameter.
            foreach (var key in keys)
            {
                Session.Current[key] = values[key];
                this.SaveOutputParameter(key, values[key]);
            }
        }

        internal void SaveOutputParameter(string key, string value)
        {
            // Read communication token
            var communicationToken = this.DataProviderAuthorizationParameters.FirstOrDefault(
                w => w.InputParameterType == WSInputParameterType.CommunicationToken);
            switch (key)
            {
                case "client_id":
                case "client_secret":
                    // Client id and secret are first written without the shared-model step, but
                    // only when no communication token parameter exists or its value is
                    // "clientSecret", and only for a non-empty value.
                    if (communicationToken == null || communicationToken.ParameterValue == "clientSecret")
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            this.SetAuthorizationParameterValue(key, value, false);
                        }
                    }
                    break;
            }
            // Every key is then written with directValue true; a key that names no authorization
            // parameter is ignored by the write path.
            this.SetAuthorizationParameterValue(key, value);
        }

        internal ReadOnlyCollection<string> OutputParameters
        {
            get { return this.outputParameters; }
            private set { this.outputParameters = value; }
        }
        #endregion

        #region Token ==================================================================================================
        #endregion
        #endregion ========================================================================================================
    
        #region OAuth1 =================================================================================================
        /// <summary>
        /// The request token the provider handed out; the log-in screen asks for a fresh one while
        /// it is set (the item's property RequestToken).
        /// </summary>
        internal string RequestToken
        {
            // A locally set token takes precedence. Setting null falls back to the item's
            // RequestToken property.
            get { return requestToken ?? this.ApplicationItem?["RequestToken"]; }
            set { requestToken = value; }
        }

        private string requestToken;

        /// <summary>
        /// The provider's request-token and authorisation addresses, under the setting
        /// PELVEDOR_OAUTH_URL (default LaunchHelper.DefaultOAuthUrl).
        /// </summary>
        internal string RequestTokenUrl => LaunchHelper.OAuthUrl + "request_token";

        /// <summary>
        /// The path suffix is appended directly, with no separator added.
        /// </summary>
        internal string AuthUrl => LaunchHelper.OAuthUrl + "authorize";

        /// <summary>
        /// The consumer's key and secret, from the item's properties ConsumerKey and ConsumerSecret.
        /// </summary>
        internal OAuthToken ConsumerKey => new OAuthToken(this.ApplicationItem?["ConsumerKey"] ?? "");

        /// <summary>
        /// A new OAuthToken is built on each read from the item's current property value.
        /// </summary>
        internal OAuthToken ConsumerSecret => new OAuthToken(this.ApplicationItem?["ConsumerSecret"] ?? "");
        #endregion
    }
}
