// Replacement of the Twitter API (v1.1 and app-only oauth2) for this project's runs and tests:
// users and tweets from data/twitter, search by query, user timelines, paging by count, since_id
// and max_id, follows and favourites kept in data/twitter. An error is answered in the form its caller
// reads: {"error":"message","code":N} (following oneself: "Follow your self").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Pelvedor.Servers
{
    internal sealed class Twitter : IApi
    {
        const string Folder = "twitter";

        readonly HashSet<string> bearerTokens = new HashSet<string>();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("POST", "/oauth2/token", Token);
            router.Map("GET", "/1.1/search/tweets.json", Search);
            router.Map("GET", "/1.1/statuses/user_timeline.json", UserTimeline);
            router.Map("GET", "/1.1/statuses/show.json", Show);
            router.Map("GET", "/1.1/friendships/show.json", FriendshipShow);
            router.Map("POST", "/1.1/friendships/create.json", exchange => Follow(exchange, true));
            router.Map("POST", "/1.1/friendships/destroy.json", exchange => Follow(exchange, false));
            router.Map("POST", "/1.1/favorites/create.json", exchange => Favorite(exchange, true));
            router.Map("POST", "/1.1/favorites/destroy.json", exchange => Favorite(exchange, false));
        }

        /// <summary>
        /// App-only access: the client credentials (Basic key:secret, checked against apps.xml)
        /// with grant_type=client_credentials give a bearer token for the read calls.
        /// </summary>
        void Token(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            if (form["grant_type"] == null)
            {
                form = exchange.Query;
            }
            if (form["grant_type"] != "client_credentials")
            {
                Error(exchange, 403, 170, "Missing required parameter: grant_type");
                return;
            }
            string basic = exchange.Header("Authorization");
            string credentials = null;
            if (basic != null && basic.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    credentials = Encoding.UTF8.GetString(Convert.FromBase64String(basic.Substring(6).Trim()));
                }
                catch (FormatException)
                {
                }
            }
            int colon = credentials == null ? -1 : credentials.IndexOf(':');
            var apps = Load("apps");
            if (colon < 0 || !apps.Elements("app").Any(a => (string)a.Attribute("key") == Uri.UnescapeDataString(credentials.Substring(0, colon))
                && (string)a.Attribute("secret") == Uri.UnescapeDataString(credentials.Substring(colon + 1))))
            {
                Error(exchange, 403, 99, "Unable to verify your credentials");
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            lock (bearerTokens)
            {
                bearerTokens.Add(token);
            }
            Json(exchange, 200, "{\"token_type\":\"bearer\",\"access_token\":" + Quote(token) + "}");
        }

        /// <summary>
        /// The screen name of the signed-in user (an OAuth header whose oauth_token names a user),
        /// "" for a bearer token this server issued, or null (and a 401 is answered).
        /// </summary>
        string Caller(Exchange exchange, bool userNeeded)
        {
            string header = exchange.Header("Authorization") ?? "";
            if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && !userNeeded)
            {
                lock (bearerTokens)
                {
                    if (bearerTokens.Contains(header.Substring(7).Trim()))
                    {
                        return "";
                    }
                }
            }
            var match = Regex.Match(header, "oauth_token=\"?([^\",]*)");
            if (header.StartsWith("OAuth ", StringComparison.OrdinalIgnoreCase) && match.Success)
            {
                string name = Uri.UnescapeDataString(match.Groups[1].Value);
                var user = FindUser(Load("users"), name);
                if (user != null)
                {
                    return (string)user.Attribute("screen_name");
                }
            }
            Error(exchange, 401, 89, "Invalid or expired token.");
            return null;
        }

        void Search(Exchange exchange)
        {
            string caller = Caller(exchange, false);
            if (caller == null)
            {
                return;
            }
            var query = exchange.Query;
            string q = query["q"];
            if (string.IsNullOrWhiteSpace(q))
            {
                Error(exchange, 400, 25, "Query parameters are missing.");
                return;
            }
            var data = LoadData();
            var terms = q.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var found = data.Tweets.Where(t => terms.All(term => Matches(t, term)));
            List<XElement> page;
            int count;
            if (!Page(exchange, found, out page, out count))
            {
                return;
            }
            var json = new StringBuilder("{\"statuses\":[");
            json.Append(string.Join(",", page.Select(t => TweetJson(t, data, caller, false))));
            json.Append("],\"search_metadata\":{\"count\":").Append(count).Append(",\"query\":").Append(Quote(q));
            if (page.Count == count && found.Any(t => Id(t) < Id(page[page.Count - 1])))
            {
                long next = Id(page[page.Count - 1]) - 1;
                json.Append(",\"next_results\":").Append(Quote("?max_id=" + next + "&q=" + Uri.EscapeDataString(q) + "&count=" + count + "&include_entities=1"));
            }
            json.Append(",\"max_id\":").Append(page.Count > 0 ? Id(page[0]) : 0);
            json.Append(",\"since_id\":").Append(query["since_id"] ?? "0").Append("}}");
            Json(exchange, 200, json.ToString());
        }

        void UserTimeline(Exchange exchange)
        {
            string caller = Caller(exchange, false);
            if (caller == null)
            {
                return;
            }
            var data = LoadData();
            var user = FindUser(data.Users, exchange.Query["screen_name"]);
            if (user == null)
            {
                Error(exchange, 404, 34, "Sorry, that page does not exist.");
                return;
            }
            string name = (string)user.Attribute("screen_name");
            bool replies = exchange.Query["exclude_replies"] != "true";
            var found = data.Tweets.Where(t => Same((string)t.Attribute("user"), name) && (replies || t.Attribute("in_reply_to") == null));
            List<XElement> page;
            int count;
            if (!Page(exchange, found, out page, out count))
            {
                return;
            }
            bool trim = exchange.Query["trim_user"] == "true" || exchange.Query["trim_user"] == "1";
            Json(exchange, 200, "[" + string.Join(",", page.Select(t => TweetJson(t, data, caller, trim))) + "]");
        }

        void Show(Exchange exchange)
        {
            string caller = Caller(exchange, false);
            if (caller == null)
            {
                return;
            }
            var data = LoadData();
            var tweet = FindTweet(data, exchange.Query["id"]);
            if (tweet == null)
            {
                Error(exchange, 404, 144, "No status found with that ID.");
                return;
            }
            Json(exchange, 200, TweetJson(tweet, data, caller, false));
        }

        void FriendshipShow(Exchange exchange)
        {
            string caller = Caller(exchange, false);
            if (caller == null)
            {
                return;
            }
            var users = Load("users");
            var source = FindUser(users, exchange.Query["source_screen_name"] ?? (caller.Length > 0 ? caller : null));
            var target = FindUser(users, exchange.Query["target_screen_name"]);
            if (source == null || target == null)
            {
                Error(exchange, 404, 163, "Could not determine source user.");
                return;
            }
            var follows = Load("follows");
            string s = (string)source.Attribute("screen_name"), t = (string)target.Attribute("screen_name");
            bool following = Follows(follows, s, t), followedBy = Follows(follows, t, s);
            Json(exchange, 200, "{\"relationship\":{\"source\":{\"screen_name\":" + Quote(s) + ",\"following\":" + Bool(following)
                + ",\"followed_by\":" + Bool(followedBy) + "},\"target\":{\"screen_name\":" + Quote(t) + ",\"following\":" + Bool(followedBy)
                + ",\"followed_by\":" + Bool(following) + "}}}");
        }

        void Follow(Exchange exchange, bool follow)
        {
            string caller = Caller(exchange, true);
            if (caller == null)
            {
                return;
            }
            var form = Parameters(exchange);
            lock (server.Sync)
            {
                var users = Load("users");
                var target = FindUser(users, form["screen_name"]);
                if (target == null)
                {
                    Error(exchange, 404, 108, "Cannot find specified user.");
                    return;
                }
                string name = (string)target.Attribute("screen_name");
                if (Same(name, caller))
                {
                    Error(exchange, 403, 158, "Follow your self");
                    return;
                }
                var follows = Load("follows");
                follows.Elements("follow").Where(f => Same((string)f.Attribute("source"), caller) && Same((string)f.Attribute("target"), name)).Remove();
                if (follow)
                {
                    follows.Add(new XElement("follow", new XAttribute("source", caller), new XAttribute("target", name)));
                }
                Save("follows", follows);
                Json(exchange, 200, UserJson(target, false));
            }
        }

        void Favorite(Exchange exchange, bool favorite)
        {
            string caller = Caller(exchange, true);
            if (caller == null)
            {
                return;
            }
            var form = Parameters(exchange);
            lock (server.Sync)
            {
                var data = LoadData();
                var tweet = FindTweet(data, form["id"]);
                if (tweet == null)
                {
                    Error(exchange, 404, 144, "No status found with that ID.");
                    return;
                }
                var favorites = Load("favorites");
                bool had = Favorited(favorites, caller, Id(tweet));
                if (had == favorite)
                {
                    Error(exchange, 403, favorite ? 139 : 144, favorite ? "You have already favorited this status." : "No status found with that ID.");
                    return;
                }
                favorites.Elements("favorite").Where(f => Same((string)f.Attribute("user"), caller) && (long)f.Attribute("id") == Id(tweet)).Remove();
                if (favorite)
                {
                    favorites.Add(new XElement("favorite", new XAttribute("user", caller), new XAttribute("id", Id(tweet))));
                }
                Save("favorites", favorites);
                data.Favorites = favorites;
                Json(exchange, 200, TweetJson(tweet, data, caller, false));
            }
        }

        /// <summary>
        /// Newest first; since_id and max_id bound the ids, count (1..200, default 20) the size.
        /// </summary>
        bool Page(Exchange exchange, IEnumerable<XElement> found, out List<XElement> page, out int count)
        {
            var query = exchange.Query;
            long since = 0, max = long.MaxValue;
            count = 20;
            page = null;
            if (query["count"] != null && (!int.TryParse(query["count"], out count) || count < 1)
                || query["since_id"] != null && !long.TryParse(query["since_id"], out since)
                || query["max_id"] != null && !long.TryParse(query["max_id"], out max))
            {
                Error(exchange, 400, 44, "A parameter is invalid.");
                return false;
            }
            count = Math.Min(count, 200);
            page = found.Where(t => Id(t) > since && Id(t) <= max).OrderByDescending(Id).Take(count).ToList();
            return true;
        }

        /// <summary>
        /// A term matches a hashtag (#tag), a mention (@name), an author (from:name) or the text.
        /// </summary>
        static bool Matches(XElement tweet, string term)
        {
            string text = (string)tweet.Element("text") ?? "";
            if (term.StartsWith("from:", StringComparison.OrdinalIgnoreCase))
            {
                return Same((string)tweet.Attribute("user"), term.Substring(5).TrimStart('@'));
            }
            if (term.StartsWith("#") || term.StartsWith("@"))
            {
                return Regex.Matches(text, Regex.Escape(term.Substring(0, 1)) + @"(\w+)").Cast<Match>()
                    .Any(m => Same(m.Groups[1].Value, term.Substring(1)));
            }
            return text.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        string TweetJson(XElement tweet, TwitterData data, string caller, bool trimUser)
        {
            var user = FindUser(data.Users, (string)tweet.Attribute("user"));
            string text = (string)tweet.Element("text") ?? "";
            long id = Id(tweet);
            var json = new StringBuilder("{");
            json.Append("\"created_at\":").Append(Quote(DateTime.Parse((string)tweet.Attribute("created_at"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal)
                .ToString("ddd MMM dd HH:mm:ss +0000 yyyy", CultureInfo.InvariantCulture)));
            json.Append(",\"id\":").Append(id).Append(",\"id_str\":").Append(Quote(id.ToString()));
            json.Append(",\"text\":").Append(Quote(text));
            json.Append(",\"retweet_count\":").Append((int?)tweet.Attribute("retweet_count") ?? 0);
            json.Append(",\"favorite_count\":").Append(data.Favorites.Elements("favorite").Count(f => (long)f.Attribute("id") == id));
            json.Append(",\"favorited\":").Append(Bool(caller.Length > 0 && Favorited(data.Favorites, caller, id)));
            json.Append(",\"retweeted\":false");
            if (tweet.Attribute("in_reply_to") != null)
            {
                json.Append(",\"in_reply_to_screen_name\":").Append(Quote((string)tweet.Attribute("in_reply_to")));
            }
            json.Append(",\"user\":").Append(user == null ? "null" : UserJson(user, trimUser));
            json.Append(",\"entities\":{\"hashtags\":").Append(Entities(text, @"#(\w+)", m => "{\"text\":" + Quote(m.Groups[1].Value)));
            json.Append(",\"user_mentions\":").Append(Entities(text, @"@(\w+)", m => "{\"screen_name\":" + Quote(m.Groups[1].Value)));
            json.Append(",\"urls\":").Append(Entities(text, @"https?://\S+", m => "{\"url\":" + Quote(m.Value) + ",\"expanded_url\":" + Quote(m.Value) + ",\"display_url\":" + Quote(m.Value)));
            var media = tweet.Elements("media").ToList();
            string mediaJson = "[" + string.Join(",", media.Select((m, i) => MediaJson(m, id * 10 + i))) + "]";
            json.Append(",\"media\":").Append(mediaJson).Append("}");
            if (media.Count > 0)
            {
                json.Append(",\"extended_entities\":{\"media\":").Append(mediaJson).Append("}");
            }
            return json.Append("}").ToString();
        }

        static string MediaJson(XElement media, long id)
        {
            string type = (string)media.Attribute("type") ?? "photo";
            string url = (string)media.Attribute("url");
            var json = new StringBuilder("{\"id\":").Append(id).Append(",\"id_str\":").Append(Quote(id.ToString()));
            json.Append(",\"type\":").Append(Quote(type)).Append(",\"media_url\":").Append(Quote(url)).Append(",\"media_url_https\":").Append(Quote(url));
            json.Append(",\"url\":").Append(Quote(url)).Append(",\"display_url\":").Append(Quote(url)).Append(",\"expanded_url\":").Append(Quote(url));
            if (media.Attribute("video") != null)
            {
                json.Append(",\"video_info\":{\"duration_millis\":").Append((int?)media.Attribute("duration") ?? 0)
                    .Append(",\"variants\":[{\"bitrate\":832000,\"content_type\":\"video/mp4\",\"url\":").Append(Quote((string)media.Attribute("video"))).Append("}]}");
            }
            return json.Append("}").ToString();
        }

        static string UserJson(XElement user, bool trim)
        {
            long id = (long)user.Attribute("id");
            if (trim)
            {
                return "{\"id\":" + id + ",\"id_str\":" + Quote(id.ToString()) + "}";
            }
            return "{\"id\":" + id + ",\"id_str\":" + Quote(id.ToString())
                + ",\"name\":" + Quote((string)user.Attribute("name"))
                + ",\"screen_name\":" + Quote((string)user.Attribute("screen_name"))
                + ",\"description\":" + Quote((string)user.Attribute("description") ?? "")
                + ",\"profile_image_url\":" + Quote((string)user.Attribute("image") ?? "")
                + ",\"profile_image_url_https\":" + Quote((string)user.Attribute("image") ?? "")
                + ",\"followers_count\":" + ((int?)user.Attribute("followers") ?? 0) + "}";
        }

        static string Entities(string text, string pattern, Func<Match, string> start)
        {
            return "[" + string.Join(",", Regex.Matches(text, pattern).Cast<Match>()
                .Select(m => start(m) + ",\"indices\":[" + m.Index + "," + (m.Index + m.Length) + "]}")) + "]";
        }

        sealed class TwitterData
        {
            public XElement Users;
            public List<XElement> Tweets;
            public XElement Favorites;
        }

        TwitterData LoadData()
        {
            return new TwitterData
            {
                Users = Load("users"),
                Tweets = Load("tweets").Elements("tweet").ToList(),
                Favorites = Load("favorites")
            };
        }

        /// <summary>
        /// The root element of data/twitter/{name}.xml (an empty one named after the file when
        /// there is none).
        /// </summary>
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

        static NameValueCollectionView Parameters(Exchange exchange)
        {
            return new NameValueCollectionView(exchange.Query, Exchange.ParseForm(exchange.BodyText));
        }

        sealed class NameValueCollectionView
        {
            readonly System.Collections.Specialized.NameValueCollection first, second;

            public NameValueCollectionView(System.Collections.Specialized.NameValueCollection first, System.Collections.Specialized.NameValueCollection second)
            {
                this.first = first;
                this.second = second;
            }

            public string this[string name]
            {
                get { return first[name] ?? second[name]; }
            }
        }

        static XElement FindUser(XElement users, string screenName)
        {
            return screenName == null ? null : users.Elements("user").FirstOrDefault(u => Same((string)u.Attribute("screen_name"), screenName.TrimStart('@')));
        }

        static XElement FindTweet(TwitterData data, string id)
        {
            long value;
            return id != null && long.TryParse(id, out value) ? data.Tweets.FirstOrDefault(t => Id(t) == value) : null;
        }

        static bool Follows(XElement follows, string source, string target)
        {
            return follows.Elements("follow").Any(f => Same((string)f.Attribute("source"), source) && Same((string)f.Attribute("target"), target));
        }

        static bool Favorited(XElement favorites, string user, long id)
        {
            return favorites.Elements("favorite").Any(f => Same((string)f.Attribute("user"), user) && (long)f.Attribute("id") == id);
        }

        static long Id(XElement tweet)
        {
            return (long)tweet.Attribute("id");
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        static string Bool(bool value)
        {
            return value ? "true" : "false";
        }

        static void Error(Exchange exchange, int status, int code, string message)
        {
            Json(exchange, status, "{\"error\":" + Quote(message) + ",\"code\":" + code + "}");
        }

        static void Json(Exchange exchange, int status, string json)
        {
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }

        static string Quote(string text)
        {
            if (text == null)
            {
                return "null";
            }
            var json = new StringBuilder("\"");
            foreach (char c in text)
            {
                if (c == '"' || c == '\\')
                {
                    json.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    json.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    json.Append(c);
                }
            }
            return json.Append('"').ToString();
        }
    }
}
