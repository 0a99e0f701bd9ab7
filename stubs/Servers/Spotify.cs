// Replacement of the Spotify Web API for this project's runs and tests: an artist's albums
// (/v1/artists/{id}/albums) and an album's tracks (/v1/albums/{id}/tracks) from data/spotify,
// paged with limit and offset as the real API pages them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace Pelvedor.Servers
{
    internal sealed class Spotify : IApi
    {
        const string Prefix = "/v1/";

        static readonly string[] AlbumGroups = { "album", "single", "appears_on", "compilation" };

        readonly JavaScriptSerializer json = new JavaScriptSerializer();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", Prefix, Get);
        }

        void Get(Exchange exchange)
        {
            var parts = exchange.Rest.Split('/');
            if (parts.Length == 3 && parts[0] == "artists" && parts[2] == "albums")
            {
                ArtistAlbums(exchange, parts[1]);
            }
            else if (parts.Length == 3 && parts[0] == "albums" && parts[2] == "tracks")
            {
                AlbumTracks(exchange, parts[1]);
            }
            else
            {
                Error(exchange, 404, "Service not found");
            }
        }

        void ArtistAlbums(Exchange exchange, string artistId)
        {
            if (!Artists().Any(a => (string)a["id"] == artistId))
            {
                Error(exchange, 404, "Non existing id: '" + artistId + "'");
                return;
            }
            var groups = AlbumGroups;
            var asked = exchange.Query["include_groups"];
            if (!string.IsNullOrEmpty(asked))
            {
                groups = asked.Split(',').Select(g => g.Trim()).ToArray();
                if (groups.Any(g => !AlbumGroups.Contains(g)))
                {
                    Error(exchange, 400, "Invalid include_groups: " + asked);
                    return;
                }
            }
            var albums = Albums()
                .Where(a => ((ArrayList)a["artists"]).Cast<Dictionary<string, object>>().Any(artist => (string)artist["id"] == artistId))
                .Where(a => groups.Contains((string)a["album_type"]))
                .OrderByDescending(a => (string)a["release_date"], StringComparer.Ordinal)
                .Select(a => a.Where(p => p.Key != "tracks").ToDictionary(p => p.Key, p => p.Value))
                .ToList();
            Page(exchange, albums);
        }

        void AlbumTracks(Exchange exchange, string albumId)
        {
            var album = Albums().FirstOrDefault(a => (string)a["id"] == albumId);
            if (album == null)
            {
                Error(exchange, 404, "Non existing id: '" + albumId + "'");
                return;
            }
            var tracks = ((ArrayList)album["tracks"]).Cast<Dictionary<string, object>>()
                .OrderBy(t => Convert.ToInt32(t["track_number"]))
                .Select(t => { var track = new Dictionary<string, object>(t); track["artists"] = album["artists"]; return track; })
                .ToList();
            Page(exchange, tracks);
        }

        /// <summary>
        /// Answers the items as Spotify's paging object: limit (1..50, 20 by default) items from
        /// offset, with the total and the addresses of the next and previous pages.
        /// </summary>
        void Page(Exchange exchange, List<Dictionary<string, object>> items)
        {
            int limit = 20;
            int offset = 0;
            if (exchange.Query["limit"] != null && (!int.TryParse(exchange.Query["limit"], out limit) || limit < 1 || limit > 50))
            {
                Error(exchange, 400, "Invalid limit");
                return;
            }
            if (exchange.Query["offset"] != null && (!int.TryParse(exchange.Query["offset"], out offset) || offset < 0))
            {
                Error(exchange, 400, "Invalid offset");
                return;
            }
            var href = server.BaseAddress.TrimEnd('/') + exchange.Path;
            var page = new Dictionary<string, object>
            {
                { "href", href + "?offset=" + offset + "&limit=" + limit },
                { "items", items.Skip(offset).Take(limit).ToList() },
                { "limit", limit },
                { "next", offset + limit < items.Count ? href + "?offset=" + (offset + limit) + "&limit=" + limit : null },
                { "offset", offset },
                { "previous", offset > 0 ? href + "?offset=" + Math.Max(0, offset - limit) + "&limit=" + limit : null },
                { "total", items.Count },
            };
            Json(exchange, 200, page);
        }

        List<Dictionary<string, object>> Artists()
        {
            var path = Path.Combine(server.DataFolder, "spotify", "artists.json");
            lock (server.Sync)
            {
                return File.Exists(path) ? json.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(path)) : new List<Dictionary<string, object>>();
            }
        }

        List<Dictionary<string, object>> Albums()
        {
            var folder = Path.Combine(server.DataFolder, "spotify", "albums");
            lock (server.Sync)
            {
                return Directory.Exists(folder)
                    ? Directory.GetFiles(folder, "*.json").Select(f => json.Deserialize<Dictionary<string, object>>(File.ReadAllText(f))).ToList()
                    : new List<Dictionary<string, object>>();
            }
        }

        void Error(Exchange exchange, int status, string message)
        {
            Json(exchange, status, new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "status", status }, { "message", message } } } });
        }

        void Json(Exchange exchange, int status, object value)
        {
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.Serialize(value)));
        }
    }
}
