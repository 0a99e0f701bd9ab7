// Replacement of an OAuth 1 provider's request-token call (RFC 5849 2.1) for this project's runs
// and tests: the consumer is looked up in data/oauth/consumers.xml, the HMAC-SHA1 signature of the
// Authorization header is checked with the consumer secret it holds, a nonce is taken once, and
// each request token handed out is kept in data/oauth/request_tokens.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Pelvedor.Servers
{
    internal sealed class OAuthProvider : IApi
    {
        const string Folder = "oauth";

        readonly HashSet<string> nonces = new HashSet<string>();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", "/oauth/request_token", RequestToken);
            router.Map("POST", "/oauth/request_token", RequestToken);
        }

        void RequestToken(Exchange exchange)
        {
            var header = exchange.Header("Authorization");
            if (header == null || !header.StartsWith("OAuth ", StringComparison.OrdinalIgnoreCase))
            {
                exchange.Text(401, "oauth_problem=parameter_absent");
                return;
            }
            var oauth = ParseHeader(header.Substring(6));
            string consumerKey, signature, method, timestamp, nonce;
            oauth.TryGetValue("oauth_consumer_key", out consumerKey);
            oauth.TryGetValue("oauth_signature", out signature);
            oauth.TryGetValue("oauth_signature_method", out method);
            oauth.TryGetValue("oauth_timestamp", out timestamp);
            oauth.TryGetValue("oauth_nonce", out nonce);
            if (consumerKey == null || signature == null || timestamp == null || nonce == null)
            {
                exchange.Text(400, "oauth_problem=parameter_absent");
                return;
            }
            if (method != "HMAC-SHA1")
            {
                exchange.Text(400, "oauth_problem=signature_method_rejected");
                return;
            }
            var consumer = Load("consumers").Elements("consumer").FirstOrDefault(c => (string)c.Attribute("key") == consumerKey);
            if (consumer == null)
            {
                exchange.Text(401, "oauth_problem=consumer_key_unknown");
                return;
            }
            long seconds;
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            if (!long.TryParse(timestamp, NumberStyles.None, CultureInfo.InvariantCulture, out seconds) || Math.Abs(now - seconds) > 300)
            {
                exchange.Text(401, "oauth_problem=timestamp_refused");
                return;
            }
            var parameters = new List<KeyValuePair<string, string>>();
            foreach (var pair in oauth.Where(p => p.Key != "oauth_signature" && p.Key != "realm"))
            {
                parameters.Add(pair);
            }
            foreach (string key in exchange.Query.AllKeys.Where(k => k != null))
            {
                foreach (var value in exchange.Query.GetValues(key))
                {
                    parameters.Add(new KeyValuePair<string, string>(key, value));
                }
            }
            var baseUri = "http://" + exchange.Header("Host") + exchange.Path;
            var normalized = string.Join("&", parameters
                .Select(p => new KeyValuePair<string, string>(Escape(p.Key), Escape(p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value));
            var baseString = exchange.Method.ToUpperInvariant() + "&" + Escape(baseUri) + "&" + Escape(normalized);
            string expected;
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape((string)consumer.Attribute("secret")) + "&")))
            {
                expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
            if (expected != signature)
            {
                exchange.Text(401, "oauth_problem=signature_invalid");
                return;
            }
            lock (nonces)
            {
                if (!nonces.Add(consumerKey + "|" + nonce))
                {
                    exchange.Text(401, "oauth_problem=nonce_used");
                    return;
                }
            }
            string token = Guid.NewGuid().ToString("N");
            string secret = Guid.NewGuid().ToString("N");
            lock (server.Sync)
            {
                var tokens = Load("request_tokens");
                tokens.Add(new XElement("token", new XAttribute("token", token), new XAttribute("secret", secret),
                    new XAttribute("consumer", consumerKey), new XAttribute("issued", now)));
                Save("request_tokens", tokens);
            }
            exchange.Text(200, "oauth_token=" + Escape(token) + "&oauth_token_secret=" + Escape(secret) + "&oauth_callback_confirmed=true");
        }

        static Dictionary<string, string> ParseHeader(string text)
        {
            var values = new Dictionary<string, string>();
            foreach (var part in text.Split(','))
            {
                var pair = part.Trim();
                int equals = pair.IndexOf('=');
                if (equals <= 0)
                {
                    continue;
                }
                var value = pair.Substring(equals + 1).Trim().Trim('"');
                values[Uri.UnescapeDataString(pair.Substring(0, equals).Trim())] = Uri.UnescapeDataString(value);
            }
            return values;
        }

        static string Escape(string value)
        {
            var builder = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                var c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                {
                    builder.Append(c);
                }
                else
                {
                    builder.Append('%').Append(b.ToString("X2"));
                }
            }
            return builder.ToString();
        }

        XElement Load(string name)
        {
            lock (server.Sync)
            {
                string path = Path.Combine(server.DataFolder, Folder, name + ".xml");
                return File.Exists(path) ? XElement.Load(path) : new XElement(name);
            }
        }

        void Save(string name, XElement root)
        {
            lock (server.Sync)
            {
                string directory = Path.Combine(server.DataFolder, Folder);
                Directory.CreateDirectory(directory);
                root.Save(Path.Combine(directory, name + ".xml"));
            }
        }
    }
}
