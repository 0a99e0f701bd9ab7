using System;
using System.IO;

namespace Pelvedor
{
    /// <summary>
    /// A GET of one address, with the authorization of the connection opened to its host, whose
    /// answer is stored in a file of its own.
    /// </summary>
    internal class NetworkDataRequest : IDataRequest
    {
        internal NetworkDataRequest(string url)
        {
            OriginalNetworkRequest = new NetworkRequest(url, Path.Combine(Path.GetTempPath(), "Pelvedor", "requests", Guid.NewGuid().ToString("N") + ".json"), headers: NetworkUtilities.HeadersFor(url));
        }

        public NetworkRequest OriginalNetworkRequest { get; private set; }

        public System.Collections.Generic.IDictionary<string, string> Constraints { get { return OriginalNetworkRequest.Constraints; } }

        public string Filepath
        {
            get { return OriginalNetworkRequest.Filepath; }
        }

        public event DataExtractingCompleteEventHandler DataExtractingCompletedEvent
        {
            add { OriginalNetworkRequest.DataExtractingCompletedEvent += value; }
            remove { OriginalNetworkRequest.DataExtractingCompletedEvent -= value; }
        }

        public void Refresh()
        {
            OriginalNetworkRequest.Refresh();
        }
    }
}
