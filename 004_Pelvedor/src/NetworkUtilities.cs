using System;
using System.Collections.Generic;
using System.Net;

namespace Pelvedor
{
    /// <summary>
    /// Connections opened to outside APIs: the authorization each one's calls carry, by host.
    /// </summary>
    internal static class NetworkUtilities
    {
        static readonly Dictionary<string, string> authorizations = new Dictionary<string, string>();

        /// <summary>
        /// Later calls to the host of the connection's address carry its authorization; with
        /// replace false an authorization already kept for that host stays.
        /// </summary>
        internal static void OpenExternalConnectionWith(OAuthMan connection, bool replace)
        {
            string host = new Uri(connection.compositeURLString).GetLeftPart(UriPartial.Authority);
            lock (authorizations)
            {
                if (replace || !authorizations.ContainsKey(host))
                    authorizations[host] = connection.AuthorizationHeader;
            }
        }

        /// <summary>
        /// The headers of a call to url: the authorization of the connection opened to its host,
        /// if any.
        /// </summary>
        internal static WebHeaderCollection HeadersFor(string url)
        {
            var headers = new WebHeaderCollection();
            string host = new Uri(url).GetLeftPart(UriPartial.Authority);
            lock (authorizations)
            {
                string authorization;
                if (authorizations.TryGetValue(host, out authorization) && authorization != null)
                    headers[HttpRequestHeader.Authorization] = authorization;
            }
            return headers;
        }
    }
}
