// Replacement of the Instagram API (v1) for this project's runs and tests: users, their photos
// (media), tags, likes and comments from data/instagram; answers user search by query, a user's or
// a tag's recent media newest first with count and max_id paging, the likes and comments of a
// photo with their counts; stores posted comments and likes. Every call needs an access_token of
// data/instagram/accounts.json, else it is refused as Instagram refuses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Servers
{
    internal sealed class InstagramApi : IApi
    {
        const string Prefix = "/instagram/";
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", Prefix, Get);
            router.Map("POST", Prefix, Post);
            router.Map("DELETE", Prefix, Delete);
        }

        JArray Load(string name)
        {
            var file = Path.Combine(server.DataFolder, "instagram", name + ".json");
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        void Save(string name, JArray items)
        {
            File.WriteAllText(Path.Combine(server.DataFolder, "instagram", name + ".json"), items.ToString(Formatting.Indented));
        }

        static void Json(Exchange exchange, int status, JObject value)
        {
            if (value["meta"] == null)
            {
                value["meta"] = new JObject { { "code", status } };
            }
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(value.ToString(Formatting.None)));
        }

        static void Error(Exchange exchange, int status, string type, string message)
        {
            Json(exchange, status, new JObject { { "meta", new JObject { { "error_type", type }, { "code", status }, { "error_message", message } } } });
        }

        JObject Account(Exchange exchange, string token)
        {
            var account = string.IsNullOrEmpty(token) ? null : Load("accounts").OfType<JObject>().FirstOrDefault(a => (string)a["access_token"] == token);
            if (account == null)
            {
                Error(exchange, 400, "OAuthAccessTokenException", string.IsNullOrEmpty(token) ? "Missing client_id or access_token URL parameter." : "The access_token provided is invalid.");
            }
            return account;
        }

        JObject User(string id)
        {
            return Load("users").OfType<JObject>().FirstOrDefault(u => (string)u["id"] == id);
        }

        /// <summary>
        /// A photo as the API gives it: its user and the counts of its stored likes and comments.
        /// </summary>
        JObject Media(JObject photo)
        {
            var copy = (JObject)photo.DeepClone();
            var id = (string)photo["id"];
            var user = User((string)photo["user_id"]);
            copy.Remove("user_id");
            copy["user"] = user == null ? null : new JObject { { "id", user["id"] }, { "username", user["username"] }, { "full_name", user["full_name"] }, { "profile_picture", user["profile_picture"] } };
            copy["likes"] = new JObject { { "count", Load("likes").OfType<JObject>().Count(l => (string)l["media"] == id) } };
            copy["comments"] = new JObject { { "count", Load("comments").OfType<JObject>().Count(c => (string)c["media"] == id) } };
            return copy;
        }

        void Get(Exchange exchange)
        {
            var account = Account(exchange, exchange.Query["access_token"]);
            if (account == null)
            {
                return;
            }
            var parts = exchange.Rest.Trim('/').Split('/');
            lock (server.Sync)
            {
                if (parts.Length == 2 && parts[0] == "users" && parts[1] == "search")
                {
                    var q = exchange.Query["q"];
                    if (string.IsNullOrEmpty(q))
                    {
                        Error(exchange, 400, "APIInvalidParametersError", "Missing query parameter q");
                        return;
                    }
                    var found = Load("users").OfType<JObject>().Where(u => ((string)u["username"]).IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0
                        || ((string)u["full_name"] ?? "").IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0);
                    int count;
                    if (!Count(exchange, out count))
                    {
                        return;
                    }
                    Json(exchange, 200, new JObject { { "data", new JArray(found.Take(count).Select(u => (JObject)u.DeepClone())) } });
                }
                else if (parts.Length == 4 && parts[0] == "users" && parts[2] == "media" && parts[3] == "recent")
                {
                    var id = parts[1] == "self" ? (string)account["user_id"] : parts[1];
                    if (User(id) == null)
                    {
                        Error(exchange, 400, "APINotFoundError", "this user does not exist");
                        return;
                    }
                    Recent(exchange, Load("media").OfType<JObject>().Where(m => (string)m["user_id"] == id), "max_id");
                }
                else if (parts.Length == 4 && parts[0] == "tags" && parts[2] == "media" && parts[3] == "recent")
                {
                    Recent(exchange, Load("media").OfType<JObject>().Where(m => m["tags"] != null && m["tags"].Any(t => string.Equals((string)t, parts[1], StringComparison.OrdinalIgnoreCase))), "max_tag_id");
                }
                else if (parts.Length == 2 && parts[0] == "media")
                {
                    var photo = Load("media").OfType<JObject>().FirstOrDefault(m => (string)m["id"] == parts[1]);
                    if (photo == null)
                    {
                        Error(exchange, 400, "APINotFoundError", "invalid media id");
                        return;
                    }
                    Json(exchange, 200, new JObject { { "data", Media(photo) } });
                }
                else if (parts.Length == 3 && parts[0] == "media" && (parts[2] == "likes" || parts[2] == "comments"))
                {
                    var items = Load(parts[2]).OfType<JObject>().Where(i => (string)i["media"] == parts[1]).Select(i =>
                    {
                        var copy = (JObject)i.DeepClone();
                        copy.Remove("media");
                        return copy;
                    });
                    Json(exchange, 200, new JObject { { "data", new JArray(items) } });
                }
                else
                {
                    Error(exchange, 404, "APINotFoundError", "No such endpoint " + exchange.Rest);
                }
            }
        }

        bool Count(Exchange exchange, out int count)
        {
            count = 20;
            if (exchange.Query["count"] != null && (!int.TryParse(exchange.Query["count"], out count) || count < 1))
            {
                Error(exchange, 400, "APIInvalidParametersError", "Bad count");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The photos newest first, count of them (20 by default) older than the one named by the
        /// cursor parameter, with the next page's address while there are more.
        /// </summary>
        void Recent(Exchange exchange, IEnumerable<JObject> photos, string cursor)
        {
            int count;
            if (!Count(exchange, out count))
            {
                return;
            }
            var all = photos.OrderByDescending(m => (long)m["created_time"]).ToList();
            int start = 0;
            var after = exchange.Query[cursor];
            if (after != null)
            {
                start = all.FindIndex(m => (string)m["id"] == after) + 1;
                if (start == 0)
                {
                    Error(exchange, 400, "APIInvalidParametersError", "Unknown " + cursor);
                    return;
                }
            }
            var page = all.Skip(start).Take(count).ToList();
            var pagination = new JObject();
            if (start + page.Count < all.Count)
            {
                var next = (string)page.Last()["id"];
                var query = new List<string>();
                foreach (string key in exchange.Query)
                {
                    if (!string.Equals(key, cursor, StringComparison.OrdinalIgnoreCase))
                    {
                        query.Add(Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(exchange.Query[key]));
                    }
                }
                query.Add(cursor + "=" + Uri.EscapeDataString(next));
                pagination["next_url"] = server.BaseAddress.TrimEnd('/') + exchange.Path + "?" + string.Join("&", query);
                pagination["next_" + cursor] = next;
            }
            Json(exchange, 200, new JObject { { "pagination", pagination }, { "data", new JArray(page.Select(Media)) } });
        }

        void Post(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            var account = Account(exchange, form["access_token"] ?? exchange.Query["access_token"]);
            if (account == null)
            {
                return;
            }
            var parts = exchange.Rest.Trim('/').Split('/');
            lock (server.Sync)
            {
                if (parts.Length != 3 || parts[0] != "media" || (parts[2] != "likes" && parts[2] != "comments")
                    || !Load("media").OfType<JObject>().Any(m => (string)m["id"] == parts[1]))
                {
                    Error(exchange, 400, "APINotFoundError", "Cannot post to " + exchange.Rest);
                    return;
                }
                var user = User((string)account["user_id"]);
                var from = new JObject { { "id", user["id"] }, { "username", user["username"] }, { "full_name", user["full_name"] } };
                if (parts[2] == "comments")
                {
                    var text = form["text"];
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        Error(exchange, 400, "APIInvalidParametersError", "Missing text");
                        return;
                    }
                    var comments = Load("comments");
                    var id = parts[1] + "c" + (comments.Count + 1);
                    comments.Add(new JObject { { "id", id }, { "media", parts[1] }, { "from", from }, { "text", text },
                        { "created_time", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() } });
                    Save("comments", comments);
                    Json(exchange, 200, new JObject { { "data", new JObject { { "id", id } } } });
                    return;
                }
                var likes = Load("likes");
                if (!likes.OfType<JObject>().Any(l => (string)l["media"] == parts[1] && (string)l["id"] == (string)user["id"]))
                {
                    from["media"] = parts[1];
                    likes.Add(from);
                    Save("likes", likes);
                }
                Json(exchange, 200, new JObject { { "data", null } });
            }
        }

        void Delete(Exchange exchange)
        {
            var account = Account(exchange, exchange.Query["access_token"]);
            if (account == null)
            {
                return;
            }
            var parts = exchange.Rest.Trim('/').Split('/');
            lock (server.Sync)
            {
                if (parts.Length != 3 || parts[0] != "media" || parts[2] != "likes")
                {
                    Error(exchange, 400, "APINotFoundError", "Cannot delete " + exchange.Rest);
                    return;
                }
                var likes = Load("likes");
                foreach (var like in likes.OfType<JObject>().Where(l => (string)l["media"] == parts[1] && (string)l["id"] == (string)account["user_id"]).ToList())
                {
                    likes.Remove(like);
                }
                Save("likes", likes);
                Json(exchange, 200, new JObject { { "data", null } });
            }
        }
    }
}
