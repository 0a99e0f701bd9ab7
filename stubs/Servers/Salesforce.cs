// Replacement of the Salesforce REST API (v24.0) and its OAuth2 token call for this project's runs
// and tests: the users and connected apps of data/salesforce/org.xml, the objects (fields and
// records) of data/salesforce/{Object}.xml, the Chatter news feed of data/salesforce/chatter.xml and the
// users' photos of data/salesforce/photos; a token it issues names this server as the instance.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Servers
{
    internal sealed class Salesforce : IApi
    {
        const string Folder = "salesforce";

        readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("POST", "/services/oauth2/token", Token);
            router.Map("GET", "/services/data/v24.0/sobjects/", Describe);
            router.Map("GET", "/services/data/v24.0/query", Query);
            router.Map("GET", "/services/data/v24.0/chatter/feeds/news/me/feed-items", Feed);
            router.Map("GET", "/profilephoto/", Photo);
        }

        /// <summary>
        /// The username-password flow: a connected app's client_id and client_secret and a user's
        /// username and password give an access token, and the instance_url of this server.
        /// </summary>
        void Token(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            var org = Load("org");
            if (form["grant_type"] != "password")
            {
                TokenError(exchange, "unsupported_grant_type", "grant type not supported");
                return;
            }
            if (!org.Elements("app").Any(a => (string)a.Attribute("clientId") == form["client_id"] && (string)a.Attribute("clientSecret") == form["client_secret"]))
            {
                TokenError(exchange, "invalid_client_id", "client identifier invalid");
                return;
            }
            var user = org.Elements("user").FirstOrDefault(u => string.Equals((string)u.Attribute("username"), form["username"], StringComparison.OrdinalIgnoreCase));
            if (user == null || (string)user.Attribute("password") != form["password"])
            {
                TokenError(exchange, "invalid_grant", "authentication failure");
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            lock (tokens)
            {
                tokens[token] = (string)user.Attribute("id");
            }
            string instance = server.BaseAddress.TrimEnd('/');
            Json(exchange, 200, new JObject
            {
                ["id"] = instance + "/id/" + (string)org.Attribute("id") + "/" + (string)user.Attribute("id"),
                ["issued_at"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString(),
                ["instance_url"] = instance,
                ["signature"] = Convert.ToBase64String(Guid.NewGuid().ToByteArray()),
                ["access_token"] = token,
                ["token_type"] = "Bearer",
            }.ToString());
        }

        /// <summary>
        /// sobjects/{Object}/describe: the object's name and its fields.
        /// </summary>
        void Describe(Exchange exchange)
        {
            if (!Authorized(exchange))
            {
                return;
            }
            var parts = exchange.Rest.Trim('/').Split('/');
            var sobject = parts.Length == 2 && parts[1] == "describe" ? LoadObject(parts[0]) : null;
            if (sobject == null)
            {
                Error(exchange, 404, "NOT_FOUND", "The requested resource does not exist");
                return;
            }
            var fields = new JArray(sobject.Elements("field").Select(f => new JObject
            {
                ["name"] = (string)f.Attribute("name"),
                ["label"] = (string)f.Attribute("label") ?? (string)f.Attribute("name"),
                ["type"] = (string)f.Attribute("type") ?? "string",
                ["nameField"] = (string)f.Attribute("name") == "Name",
            }));
            Json(exchange, 200, new JObject { ["name"] = (string)sobject.Attribute("name"), ["fields"] = fields }.ToString());
        }

        /// <summary>
        /// query?q=SELECT a, b FROM Object [WHERE field = 'value' [AND ...]]: every field named must
        /// be one of the object's, as in an org.
        /// </summary>
        void Query(Exchange exchange)
        {
            if (!Authorized(exchange))
            {
                return;
            }
            var match = Regex.Match(exchange.Query["q"] ?? "", @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
            {
                Error(exchange, 400, "MALFORMED_QUERY", "unexpected token: " + (exchange.Query["q"] ?? ""));
                return;
            }
            var sobject = LoadObject(match.Groups[2].Value);
            if (sobject == null)
            {
                Error(exchange, 400, "INVALID_TYPE", "sObject type '" + match.Groups[2].Value + "' is not supported.");
                return;
            }
            var known = sobject.Elements("field").Select(f => (string)f.Attribute("name")).ToList();
            var selected = match.Groups[1].Value.Split(',').Select(f => f.Trim()).ToList();
            var conditions = new List<KeyValuePair<string, string>>();
            if (match.Groups[3].Success)
            {
                foreach (var condition in Regex.Split(match.Groups[3].Value, @"\s+AND\s+", RegexOptions.IgnoreCase))
                {
                    var pair = Regex.Match(condition, @"^\s*(\w+)\s*=\s*'((?:[^'\\]|\\.)*)'\s*$");
                    if (!pair.Success)
                    {
                        Error(exchange, 400, "MALFORMED_QUERY", "unexpected token: " + condition.Trim());
                        return;
                    }
                    conditions.Add(new KeyValuePair<string, string>(pair.Groups[1].Value, Regex.Unescape(pair.Groups[2].Value)));
                }
            }
            var unknown = selected.Concat(conditions.Select(c => c.Key)).FirstOrDefault(f => !known.Contains(f, StringComparer.OrdinalIgnoreCase));
            if (unknown != null)
            {
                Error(exchange, 400, "INVALID_FIELD", "No such column '" + unknown + "' on entity '" + (string)sobject.Attribute("name") + "'.");
                return;
            }
            var records = new JArray();
            foreach (var record in sobject.Elements("record").Where(r => conditions.All(c => (string)FieldOf(r, c.Key) == c.Value)))
            {
                var row = new JObject
                {
                    ["attributes"] = new JObject
                    {
                        ["type"] = (string)sobject.Attribute("name"),
                        ["url"] = "/services/data/v24.0/sobjects/" + (string)sobject.Attribute("name") + "/" + (string)FieldOf(record, "Id"),
                    },
                };
                foreach (var field in selected)
                {
                    var value = FieldOf(record, field);
                    row[known.First(k => string.Equals(k, field, StringComparison.OrdinalIgnoreCase))] = value == null ? JValue.CreateNull() : new JValue(value.Value);
                }
                records.Add(row);
            }
            Json(exchange, 200, new JObject { ["totalSize"] = records.Count, ["done"] = true, ["records"] = records }.ToString());
        }

        /// <summary>
        /// The fields a feed can be sorted by (sort=Field Order, order asc or desc, either case), and the
        /// item's value each compares.
        /// </summary>
        static readonly Dictionary<string, string> FeedSortFields = new Dictionary<string, string>
        {
            ["CreatedDate"] = "createdDate",
            ["LastModifiedDate"] = "modifiedDate",
            ["SystemModstamp"] = "modifiedDate",
            ["Id"] = "id",
        };

        /// <summary>
        /// chatter/feeds/news/me/feed-items[?sort=Field Order]: the items of the feed (newest created
        /// first when no sort is given), each with its author's name and photos and its body's segments.
        /// </summary>
        void Feed(Exchange exchange)
        {
            if (!Authorized(exchange))
            {
                return;
            }
            var sort = Regex.Match(exchange.Query["sort"] ?? "CreatedDate Desc", @"^\s*(\w+?)\s*(asc|desc)\s*$", RegexOptions.IgnoreCase);
            string field = null;
            if (!sort.Success || (!FeedSortFields.TryGetValue(sort.Groups[1].Value, out field) && sort.Groups[1].Value != "Name"))
            {
                Error(exchange, 400, "INVALID_PARAMETER", "Invalid sort: " + exchange.Query["sort"]);
                return;
            }
            var org = Load("org");
            string instance = server.BaseAddress.TrimEnd('/');
            Func<string, JObject> user = id =>
            {
                var found = org.Elements("user").FirstOrDefault(u => (string)u.Attribute("id") == id);
                return new JObject
                {
                    ["id"] = id,
                    ["name"] = found == null ? null : (string)found.Attribute("name"),
                    ["photo"] = new JObject
                    {
                        ["smallPhotoUrl"] = instance + "/profilephoto/" + id + "/T",
                        ["largePhotoUrl"] = instance + "/profilephoto/" + id + "/F",
                    },
                };
            };
            var items = Load("chatter").Elements("item").Select(i => new JObject
            {
                ["id"] = (string)i.Attribute("id"),
                ["type"] = "TextPost",
                ["url"] = "/services/data/v24.0/chatter/feed-items/" + (string)i.Attribute("id"),
                ["createdDate"] = (string)i.Attribute("createdDate"),
                ["modifiedDate"] = (string)i.Attribute("modifiedDate"),
                ["actor"] = user((string)i.Attribute("actor")),
                ["body"] = new JObject
                {
                    ["text"] = string.Concat(i.Elements().Select(e => e.Name == "mention" ? "@" + (string)user((string)e.Attribute("user"))["name"] : e.Value)),
                    ["messageSegments"] = new JArray(i.Elements().Select(e => e.Name == "mention"
                        ? new JObject { ["type"] = "Mention", ["text"] = "@" + (string)user((string)e.Attribute("user"))["name"], ["record"] = user((string)e.Attribute("user")) }
                        : new JObject { ["type"] = "Text", ["text"] = e.Value })),
                },
            }).ToList();
            Func<JObject, string> key = i => field != null ? (string)i[field] : (string)i["actor"]["name"];
            items = string.Equals(sort.Groups[2].Value, "desc", StringComparison.OrdinalIgnoreCase)
                ? items.OrderByDescending(key, StringComparer.Ordinal).ToList()
                : items.OrderBy(key, StringComparer.Ordinal).ToList();
            Json(exchange, 200, new JObject
            {
                ["items"] = new JArray(items),
                ["currentPageUrl"] = "/services/data/v24.0/chatter/feeds/news/me/feed-items",
                ["nextPageUrl"] = null,
                ["isModifiedUrl"] = null,
            }.ToString());
        }

        /// <summary>
        /// profilephoto/{user}/T (small) or /F (full): the user's photo of data/salesforce/photos.
        /// </summary>
        void Photo(Exchange exchange)
        {
            var parts = exchange.Rest.Trim('/').Split('/');
            string path = parts.Length == 2 && Server.IsPlainName(parts[0]) && (parts[1] == "T" || parts[1] == "F")
                ? Path.Combine(server.DataFolder, Folder, "photos", parts[0] + ".png") : null;
            if (path == null || !File.Exists(path))
            {
                Error(exchange, 404, "NOT_FOUND", "The requested resource does not exist");
                return;
            }
            exchange.Bytes(200, "image/png", File.ReadAllBytes(path));
        }

        /// <summary>
        /// A call must carry a token this server issued (Authorization: Bearer or OAuth).
        /// </summary>
        bool Authorized(Exchange exchange)
        {
            var header = exchange.Header("Authorization") ?? "";
            var token = Regex.Match(header, @"^(?:Bearer|OAuth)\s+(\S+)$", RegexOptions.IgnoreCase);
            lock (tokens)
            {
                if (token.Success && tokens.ContainsKey(token.Groups[1].Value))
                {
                    return true;
                }
            }
            Error(exchange, 401, "INVALID_SESSION_ID", "Session expired or invalid");
            return false;
        }

        static XElement FieldOf(XElement record, string name)
        {
            return record.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
        }

        XElement LoadObject(string name)
        {
            if (!Server.IsPlainName(name))
            {
                return null;
            }
            var root = Load(name);
            return root.Attribute("name") == null ? null : root;
        }

        XElement Load(string name)
        {
            lock (server.Sync)
            {
                string path = Path.Combine(server.DataFolder, Folder, name + ".xml");
                return File.Exists(path) ? XElement.Load(path) : new XElement(name);
            }
        }

        static void TokenError(Exchange exchange, string error, string description)
        {
            Json(exchange, 400, new JObject { ["error"] = error, ["error_description"] = description }.ToString());
        }

        static void Error(Exchange exchange, int status, string code, string message)
        {
            Json(exchange, status, new JArray(new JObject { ["message"] = message, ["errorCode"] = code }).ToString());
        }

        static void Json(Exchange exchange, int status, string json)
        {
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }
    }
}
