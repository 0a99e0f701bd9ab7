/*
 * Extends a ServiceProvider with reporting on OAuth2 token refreshes. It is built from an existing
 * provider, whose application item it shares through the protected copy constructor. The result of
 * a refresh-token request reaches HandleRefreshTokenUpdated, which raises exactly one of two
 * events. RefreshAccessToken is a virtual entry point that first checks that the given provider
 * belongs to the same item.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Pelvedor.DataModel;
using Foundation;


namespace Pelvedor
{
    [Preserve(AllMembers = true)] // inheritance of service provider in ios !
    internal class OAuth2ServiceProvider : ServiceProvider
    {
        #region Constructors ===========================================================================================
        public OAuth2ServiceProvider(ServiceProvider serviceProvider)
            : base(serviceProvider)
        { }
        #endregion

        #region Token Cache ============================================================================================
        static Cache<string, string> tokenCache = null;

        public string OAuthRefreshToken
        {
            set
            {
            }
        }
        #endregion

        #region =============
        internal event EventHandler AccessTokenDidUpdate;

        internal event EventHandler AccessTokenUpdateFailed;

        private void HandleRefreshTokenUpdated(object sender, CacheRequestCompletedEventArgs<string> e)
        {
            try
            {
                string accessToken = e.Request?.Result;

                // A missing request, a missing result and an empty token all count as failure. The
                // user sees an error naming the item's caption, and AccessTokenUpdateFailed is
                // raised.
                if (accessToken == null || accessToken == string.Empty)
                {
                    string message = string.Format("{0}\n\nLadetokenaktualisierung nicht m√∂glich. Kein Token gefunden.", this.ApplicationItem.Caption);
                    UserMessage.Error("Fehler", message);
                    this.AccessTokenUpdateFailed?.Invoke(this, new EventArgs());
                }
                else
                {
                    this.AccessTokenDidUpdate?.Invoke(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                // Any exception is traced, shown with its message and reported through
                // AccessTokenUpdateFailed. This includes an exception thrown by an
                // AccessTokenDidUpdate handler.
                Trace.WriteLine(ex);
                var message = string.Format("{0}\n\nLadetokenaktualisierung nicht m√∂glich. {1}", this.ApplicationItem.Caption, ex.Message);
                UserMessage.Error("Fehler", message);
                this.AccessTokenUpdateFailed?.Invoke(this, new EventArgs());
            }
        }

        internal bool IsLoginRequired
        {
            get
            {
                // Only checks that a token-type parameter exists. Unlike
                // IsUserInteractionRequired, it ignores whether a value is stored.
                return this.DataProviderAuthorizationParameters.Any(t =>
                  t.InputParameterType == WSInputParameterType.OAuthAccessToken ||
                  t.InputParameterType == WSInputParameterType.OAuth2AccessToken ||
                  t.InputParameterType == WSInputParameterType.OAuth2AuthorizationCode);
            }
        }

        internal virtual void RefreshAccessToken(ServiceProvider serviceProvider)
        {
            // A null provider passes the check. A provider whose item Id differs throws
            // ApplicationException.
            if (null != serviceProvider && this.ApplicationItem.Id != serviceProvider.ApplicationItem.Id)
                throw new ApplicationException("ApplicationId mismatch");
        }
        #endregion
    }
}
