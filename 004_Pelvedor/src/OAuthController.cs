using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// Sends OAuth 1 requests (RFC 5849), signed in the Authorization header.
    /// </summary>
    internal class OAuthController
    {
        /// <summary>
        /// Signs the request for the consumer (and the token, when one is given), sends it and reads
        /// the form-encoded answer (e.g. oauth_token, oauth_token_secret).
        /// </summary>
        internal Task<OAuthResult> SubmitOAuthRequest(NSMutableUrlRequest request, string token, Signer signer)
        {
            var method = (request.HttpMethod ?? "GET").ToUpperInvariant();
            var uri = new Uri(request.Url.AbsoluteString);
            var parameters = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("oauth_consumer_key", signer.ConsumerKey),
                new KeyValuePair<string, string>("oauth_nonce", Guid.NewGuid().ToString("N")),
                new KeyValuePair<string, string>("oauth_signature_method", signer.SignatureMethod),
                new KeyValuePair<string, string>("oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString()),
                new KeyValuePair<string, string>("oauth_version", "1.0"),
            };
            if (!string.IsNullOrEmpty(token))
                parameters.Add(new KeyValuePair<string, string>("oauth_token", token));
            var signed = new List<KeyValuePair<string, string>>(parameters);
            foreach (var pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                signed.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : ""));
            }
            var baseString = SignatureBaseString(method, uri, signed);
            parameters.Add(new KeyValuePair<string, string>("oauth_signature", signer.Sign(baseString, null)));
            var header = "OAuth " + string.Join(", ", parameters.Select(p => Escape(p.Key) + "=\"" + Escape(p.Value) + "\""));

            return Task.Run(() =>
            {
                var result = new OAuthResult();
                var web = (HttpWebRequest)WebRequest.Create(uri);
                web.Method = method;
                web.Headers[HttpRequestHeader.Authorization] = header;
                if (method == "POST")
                    web.ContentLength = 0;
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)web.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    response = (HttpWebResponse)ex.Response;
                }
                using (response)
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    result.StatusCode = (int)response.StatusCode;
                    var body = reader.ReadToEnd();
                    if (result.StatusCode == 200)
                        foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            var parts = pair.Split(new[] { '=' }, 2);
                            result.Results[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
                        }
                }
                return result;
            });
        }

        /// <summary>
        /// METHOD&amp;base URI&amp;sorted parameters, each part escaped (RFC 5849 3.4.1).
        /// </summary>
        internal static string SignatureBaseString(string method, Uri uri, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            var baseUri = uri.Scheme + "://" + uri.Authority + uri.AbsolutePath;
            var normalized = string.Join("&", parameters
                .Select(p => new KeyValuePair<string, string>(Escape(p.Key), Escape(p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value));
            return method + "&" + Escape(baseUri) + "&" + Escape(normalized);
        }

        /// <summary>
        /// Percent-encoding of RFC 5849 3.6: all but unreserved characters.
        /// </summary>
        internal static string Escape(string value)
        {
            var builder = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                var c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                    builder.Append(c);
                else
                    builder.Append('%').Append(b.ToString("X2"));
            }
            return builder.ToString();
        }
    }
}
