using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Reads the Twitter API's answers: a search result with its paging data, or the OAuth values
    /// a login hands back.
    /// </summary>
    internal class TwitterJsonConversion
    {
        readonly string data;

        internal TwitterJsonConversion(string data)
        {
            this.data = data;
        }

        /// <summary>
        /// The statuses of a search answer and its search_metadata (next_results empty on the last
        /// page). Throws on text that is not a search answer.
        /// </summary>
        internal TwitterHashObject GetHashTagsFromData()
        {
            var root = JObject.Parse(data);
            var statuses = root["statuses"] as JArray;
            if (statuses == null)
            {
                throw new FormatException("The answer holds no statuses.");
            }
            var result = new TwitterHashObject();
            result.Results = statuses.ToObject<List<Tweet>>();
            var metadata = root["search_metadata"] as JObject ?? new JObject();
            result.search_metadata = new SearchMetadata
            {
                completed_in = (double?)metadata["completed_in"] ?? 0,
                max_id = (long?)metadata["max_id"] ?? 0,
                max_id_str = (string)metadata["max_id_str"],
                next_results = (string)metadata["next_results"],
                query = (string)metadata["query"],
                refresh_url = (string)metadata["refresh_url"],
                count = (long?)metadata["count"] ?? 0,
                since_id = (long?)metadata["since_id"] ?? 0,
                since_id_str = (string)metadata["since_id_str"]
            };
            return result;
        }

        /// <summary>
        /// True when the data holds an OAuth token and secret (a form-encoded or JSON answer);
        /// they become the token of the Twitter calls that follow.
        /// </summary>
        internal bool TryMakingOauthFromData()
        {
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }
            string token = null, secret = null;
            try
            {
                var json = JObject.Parse(data);
                token = (string)json["oauth_token"];
                secret = (string)json["oauth_token_secret"];
            }
            catch (JsonReaderException)
            {
                foreach (var pair in data.TrimStart('?').Split('&'))
                {
                    var parts = pair.Split(new[] { '=' }, 2);
                    if (parts.Length == 2 && parts[0] == "oauth_token")
                        token = Uri.UnescapeDataString(parts[1]);
                    else if (parts.Length == 2 && parts[0] == "oauth_token_secret")
                        secret = Uri.UnescapeDataString(parts[1]);
                }
            }
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(secret))
            {
                return false;
            }
            TwitterServiceProvider.UserToken = token;
            TwitterServiceProvider.UserTokenSecret = secret;
            return true;
        }
    }
}
