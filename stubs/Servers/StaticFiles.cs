// Replacement of the app's backends for this project's runs and tests: any GET that no API file
// takes is served from data/www (update packages, feeds, files).
using System;
using System.IO;

namespace Pelvedor.Servers
{
    internal sealed class StaticFiles : IApi
    {
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", "/", Get);
        }

        void Get(Exchange exchange)
        {
            string root = Path.Combine(server.DataFolder, "www") + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(root, exchange.Rest));
            if (!path.StartsWith(root, StringComparison.Ordinal) || !File.Exists(path))
            {
                exchange.Text(404, "Not found");
                return;
            }
            byte[] content;
            lock (server.Sync)
            {
                content = File.ReadAllBytes(path);
            }
            exchange.Bytes(200, ContentType(path), content);
        }

        internal static string ContentType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".json":
                    return "application/json";
                case ".zip":
                    return "application/zip";
                case ".xml":
                    return "text/xml";
                case ".png":
                    return "image/png";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".pdf":
                    return "application/pdf";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
