using System;
using System.Collections.Generic;
using System.Net;

using Newtonsoft.Json;

namespace Pelvedor
{
    /// <summary>
    /// Downloads a runtime descriptor (a JSON list of scripts) and the scripts' files.
    /// </summary>
    internal class SchemaDownloader : IDisposable
    {
        readonly WebClient client = new WebClient();

        internal IList<Script> DownloadScripts(string url)
        {
            var json = client.DownloadString(url);
            return JsonConvert.DeserializeObject<List<Script>>(json) ?? new List<Script>();
        }

        internal void DownloadFile(string url, string fileName)
        {
            client.DownloadFile(url, fileName);
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
