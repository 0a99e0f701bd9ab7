// Replacement of the Facebook Graph API for this project's runs and tests: pages, their posts
// (feed), events and the posts' comments and likes, from data/facebook; answers by id, by query
// (search), with limit and after paging; stores posted comments and likes. Every call needs an
// access_token of data/facebook/accounts.json, else it is refused as Graph refuses it (OAuthException).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Servers
{
    internal sealed class FacebookGraph : IApi
    {
        const string Prefix = "/facebook/";
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", Prefix, Get);
            router.Map("POST", Prefix, Post);
        }

        string FileOf(string name)
        {
            return Path.Combine(server.DataFolder, "facebook", name + ".json");
        }

        JArray Load(string name)
        {
            var file = FileOf(name);
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        void Save(string name, JArray items)
        {
            File.WriteAllText(FileOf(name), items.ToString(Formatting.Indented));
        }

        static void Json(Exchange exchange, int status, JToken value)
        {
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(value.ToString(Formatting.None)));
        }

        static void Error(Exchange exchange, int status, string type, int code, string message)
        {
            Json(exchange, status, new JObject { { "error", new JObject { { "message", message }, { "type", type }, { "code", code } } } });
        }

        /// <summary>
        /// The account whose token the call carries, or null (the call is then refused).
        /// </summary>
        JObject Account(Exchange exchange, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            return Load("accounts").OfType<JObject>().FirstOrDefault(a => (string)a["access_token"] == token);
        }

        bool Authorized(Exchange exchange, string token, out JObject account)
        {
            account = Account(exchange, token);
            if (account == null)
            {
                Error(exchange, 400, "OAuthException", 190, string.IsNullOrEmpty(token) ? "An access token is required to request this resource." : "Invalid OAuth access token.");
                return false;
            }
            return true;
        }

        void Get(Exchange exchange)
        {
            JObject account;
            if (!Authorized(exchange, exchange.Query["access_token"], out account))
            {
                return;
            }
            var parts = PageProxy(exchange.Rest.Trim('/').Split('/'));
            lock (server.Sync)
            {
                if (parts.Length == 1 && parts[0] == "search")
                {
                    Search(exchange);
                }
                else if (parts.Length == 1 && parts[0].Length > 0)
                {
                    string source;
                    var node = Find(parts[0], out source);
                    if (node == null)
                    {
                        Error(exchange, 404, "GraphMethodException", 100, "Unsupported get request: no object " + parts[0]);
                        return;
                    }
                    Json(exchange, 200, Fields(source == "posts" ? Expand(node) : node, exchange.Query["fields"]));
                }
                else if (parts.Length == 2 && (parts[1] == "feed" || parts[1] == "posts"))
                {
                    Page(exchange, Load("posts").OfType<JObject>().Where(p => (string)p["page"] == parts[0])
                        .OrderByDescending(p => (string)p["created_time"], StringComparer.Ordinal).Select(Expand));
                }
                else if (parts.Length == 2 && parts[1] == "events")
                {
                    Page(exchange, Load("events").OfType<JObject>().Where(e => (string)e["page"] == parts[0])
                        .OrderBy(e => (string)e["start_time"], StringComparer.Ordinal));
                }
                else if (parts.Length == 2 && parts[1] == "comments")
                {
                    Page(exchange, Load("comments").OfType<JObject>().Where(c => (string)c["post"] == parts[0])
                        .OrderBy(c => (string)c["created_time"], StringComparer.Ordinal));
                }
                else if (parts.Length == 2 && parts[1] == "likes")
                {
                    Page(exchange, Load("likes").OfType<JObject>().Where(l => (string)l["post"] == parts[0]));
                }
                else
                {
                    Error(exchange, 400, "GraphMethodException", 100, "Unknown path " + exchange.Rest);
                }
            }
        }

        void Post(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            JObject account;
            if (!Authorized(exchange, form["access_token"] ?? exchange.Query["access_token"], out account))
            {
                return;
            }
            var parts = exchange.Rest.Trim('/').Split('/');
            string source;
            lock (server.Sync)
            {
                if (parts.Length == 2 && parts[1] == "feed" && (parts[0] == "me" || parts[0] == (string)account["id"]))
                {
                    PostToWall(exchange, account, form);
                    return;
                }
                if (parts.Length != 2 || (parts[1] != "comments" && parts[1] != "likes") || Find(parts[0], out source) == null)
                {
                    Error(exchange, 400, "GraphMethodException", 100, "Cannot post to " + exchange.Rest);
                    return;
                }
                var from = new JObject { { "id", account["id"] }, { "name", account["name"] } };
                if (parts[1] == "comments")
                {
                    var message = form["message"];
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        Error(exchange, 400, "OAuthException", 100, "(#100) A comment needs a message");
                        return;
                    }
                    var comments = Load("comments");
                    var id = parts[0] + "_" + (comments.Count + 1);
                    comments.Add(new JObject { { "id", id }, { "post", parts[0] }, { "from", from }, { "message", message },
                        { "created_time", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss+0000") } });
                    Save("comments", comments);
                    Json(exchange, 200, new JObject { { "id", id } });
                    return;
                }
                var likes = Load("likes");
                if (!likes.OfType<JObject>().Any(l => (string)l["post"] == parts[0] && (string)l["id"] == (string)account["id"]))
                {
                    likes.Add(new JObject { { "id", account["id"] }, { "name", account["name"] }, { "post", parts[0] } });
                    Save("likes", likes);
                }
                Json(exchange, 200, new JObject { { "success", true } });
            }
        }

        /// <summary>
        /// The paths of the app maker's page proxy, answered as the Graph paths they stand for:
        /// user/i/{page} is the page, feed/posts/{page} its feed, message/comments/all/{post} the
        /// post's comments.
        /// </summary>
        static string[] PageProxy(string[] parts)
        {
            if (parts.Length == 3 && parts[0] == "user" && parts[1] == "i")
            {
                return new[] { parts[2] };
            }
            if (parts.Length == 3 && parts[0] == "feed" && parts[1] == "posts")
            {
                return new[] { parts[2], "feed" };
            }
            if (parts.Length == 4 && parts[0] == "message" && parts[1] == "comments" && parts[2] == "all")
            {
                return new[] { parts[3], "comments" };
            }
            return parts;
        }

        JObject Find(string id, out string source)
        {
            foreach (var name in new[] { "pages", "posts", "events", "comments" })
            {
                var node = Load(name).OfType<JObject>().FirstOrDefault(n => (string)n["id"] == id);
                if (node != null)
                {
                    source = name;
                    return node;
                }
            }
            source = null;
            return null;
        }

        /// <summary>
        /// A post with the summaries of its likes and comments, counted from what is stored.
        /// </summary>
        JObject Expand(JObject node)
        {
            var copy = (JObject)node.DeepClone();
            var id = (string)node["id"];
            int likes = Load("likes").OfType<JObject>().Count(l => (string)l["post"] == id);
            int comments = Load("comments").OfType<JObject>().Count(c => (string)c["post"] == id);
            copy["likes"] = new JObject { { "data", new JArray() }, { "summary", new JObject { { "total_count", likes } } } };
            copy["comments"] = new JObject { { "data", new JArray() }, { "summary", new JObject { { "total_count", comments } } } };
            return copy;
        }

        static JObject Fields(JObject node, string fields)
        {
            if (string.IsNullOrEmpty(fields))
            {
                return node;
            }
            var wanted = new HashSet<string>(fields.Split(',').Select(f => f.Trim().Split('.', '{')[0])) { "id" };
            var result = new JObject();
            foreach (var property in node.Properties())
            {
                if (wanted.Contains(property.Name))
                {
                    result.Add(property.Name, property.Value);
                }
            }
            return result;
        }

        void Search(Exchange exchange)
        {
            var q = exchange.Query["q"];
            if (string.IsNullOrEmpty(q))
            {
                Error(exchange, 400, "OAuthException", 100, "(#100) Missing q");
                return;
            }
            var type = exchange.Query["type"] ?? "page";
            var source = type == "event" ? "events" : type == "page" ? "pages" : null;
            if (source == null)
            {
                Error(exchange, 400, "OAuthException", 100, "(#100) Unsupported type " + type);
                return;
            }
            Page(exchange, Load(source).OfType<JObject>().Where(n => ((string)n["name"] ?? "").IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        /// <summary>
        /// One page of the items: limit (default 25) items after the cursor "after", with the
        /// next page's address in paging.next while there are more, and the total in summary.
        /// </summary>
        void Page(Exchange exchange, IEnumerable<JObject> items)
        {
            var all = items.ToList();
            int limit = 25;
            int start = 0;
            if (exchange.Query["limit"] != null && (!int.TryParse(exchange.Query["limit"], out limit) || limit < 1)
                || exchange.Query["after"] != null && (!TryCursor(exchange.Query["after"], out start) || start < 0))
            {
                Error(exchange, 400, "OAuthException", 100, "(#100) Bad limit or after");
                return;
            }
            var data = new JArray(all.Skip(start).Take(limit).Select(i => Fields(i, exchange.Query["fields"])));
            var paging = new JObject();
            if (data.Count > 0)
            {
                paging["cursors"] = new JObject { { "before", Cursor(start) }, { "after", Cursor(start + data.Count) } };
            }
            if (start + data.Count < all.Count)
            {
                var query = new List<string>();
                foreach (string key in exchange.Query)
                {
                    if (!string.Equals(key, "after", StringComparison.OrdinalIgnoreCase))
                    {
                        query.Add(Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(exchange.Query[key]));
                    }
                }
                query.Add("after=" + Uri.EscapeDataString(Cursor(start + data.Count)));
                paging["next"] = server.BaseAddress.TrimEnd('/') + exchange.Path + "?" + string.Join("&", query);
            }
            Json(exchange, 200, new JObject { { "data", data }, { "paging", paging }, { "summary", new JObject { { "total_count", all.Count } } } });
        }

        static string Cursor(int index)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(index.ToString()));
        }

        static bool TryCursor(string cursor, out int index)
        {
            index = 0;
            try
            {
                return int.TryParse(Encoding.UTF8.GetString(Convert.FromBase64String(cursor)), out index);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// me/feed: a post (message, with link and picture when given) on the signed-in user's own
        /// wall, kept with the posts under the user's id.
        /// </summary>
        void PostToWall(Exchange exchange, JObject account, System.Collections.Specialized.NameValueCollection form)
        {
            var message = form["message"];
            if (string.IsNullOrWhiteSpace(message) && string.IsNullOrWhiteSpace(form["link"]))
            {
                Error(exchange, 400, "OAuthException", 100, "(#100) A post needs a message or a link");
                return;
            }
            var posts = Load("posts");
            var id = (string)account["id"] + "_" + (posts.OfType<JObject>().Count(p => (string)p["page"] == (string)account["id"]) + 1);
            var post = new JObject { { "id", id }, { "page", account["id"] }, { "from", new JObject { { "id", account["id"] }, { "name", account["name"] } } },
                { "message", message ?? "" }, { "created_time", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss+0000") }, { "type", string.IsNullOrEmpty(form["link"]) ? "status" : "link" } };
            if (!string.IsNullOrEmpty(form["link"]))
            {
                post["link"] = form["link"];
            }
            if (!string.IsNullOrEmpty(form["picture"]))
            {
                post["picture"] = form["picture"];
            }
            posts.Add(post);
            Save("posts", posts);
            Json(exchange, 200, new JObject { { "id", id } });
        }
    }
}
