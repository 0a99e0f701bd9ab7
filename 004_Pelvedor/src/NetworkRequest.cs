using System;
using System.ComponentModel;
using System.Net;
using System.Net.Http;

namespace Pelvedor
{
    class NetworkRequest: IDataRequest
    {
        internal delegate void ProgressChangedEventHandler(DownloadProgressChangedEventArgs e, string message);

        #region url property
        string _url;
        public string Url { get { return _url; } set { _url = value; } }
        #endregion url property

        #region progress property
        public int Progress { get; private set; } = 0;
        public string ProgressMessage { get; private set; }

        #endregion progress property

        #region Credential property 
        public NetworkCredential Credential { get; private set; }
        #endregion Credential property 

        #region continuewithonfailed property 
        NetworkRequest _continueWithOnFailed;
        public NetworkRequest ContinueWithOnFailed { get => _continueWithOnFailed; set => _continueWithOnFailed = value; }
        #endregion continuewithonfailed property 

        ProgressChangedEventHandler progressChanged;
        public System.Net.WebHeaderCollection Headers { get; private set; }

        public string OutputPath { get { return outputPath; } private set { outputPath = value; } }

        public string Filepath { get { return outputPath; } }

        public int Page { get { return page; } }

        private int page;
        private string outputPath;

        /// <summary>
        /// url and filename must be non-empty. A null or empty value throws ArgumentNullException.
        /// </summary>
        public NetworkRequest(string url, string filename, string folder = "", NetworkCredential credential = null, WebHeaderCollection headers = null)
        {
            if (string.IsNullOrEmpty(url)) { throw new ArgumentNullException("url"); }
            if (string.IsNullOrEmpty(filename)) { throw new ArgumentNullException("filename"); }

            _url = url;
            OutputPath = string.IsNullOrEmpty(folder) ? filename : System.IO.Path.Combine(folder, filename);

            Credential = credential;
            Headers = headers;
        }

        /// <summary>
        /// A call sent by WebDataController: header is its address line (the URL with its query),
        /// values the pairs of its body, headers its HTTP headers, sent with method.
        /// </summary>
        public NetworkRequest(string header, string[] files, string webPath, System.Collections.Generic.List<string> values, bool authorized, System.Collections.Generic.Dictionary<string, string> headers, RequestType method, bool json = false)
        {
            _url = header;
            Body = string.Join("&", values);
            Method = method;
            Headers = new WebHeaderCollection();
            foreach (var pair in headers)
                Headers[pair.Key] = pair.Value;
        }

        /// <summary>
        /// The address line of the call.
        /// </summary>
        public string Header { get { return _url; } }

        /// <summary>
        /// The body of the call, its pairs joined by '&amp;'.
        /// </summary>
        public string Body { get; private set; }

        public RequestType Method { get; private set; }

        /// <summary>
        /// Builds a follow-up request that keeps the previous one as ContinueWithOnFailed.
        /// Credential, Headers and OutputPath are not set on this path and stay null.
        /// </summary>
        public NetworkRequest(NetworkRequest previous, string nextUrl) {
            _url = nextUrl;
            _continueWithOnFailed = previous;
        }

        /// <summary>
        /// Explicit accessors over the private delegate, so SetProgress can invoke it directly.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged
        {
            add { progressChanged += value; }
            remove { progressChanged -= value; }
        }

        /// <summary>
        /// State is updated before handlers run, so they can read Progress and ProgressMessage. For
        /// example, a 42% event sets Progress to 42.
        /// </summary>
        public void SetProgress(DownloadProgressChangedEventArgs e, string message = "")
        {
            Progress = e.ProgressPercentage;
            ProgressMessage = message;

            progressChanged?.Invoke(e, message);
        }

        /// <summary>
        /// What may be recorded of this request.
        /// </summary>
        public RequestTelemetry Telemetry { get; } = new RequestTelemetry();

        public event DataExtractingCompleteEventHandler DataExtractingCompletedEvent;

        /// <summary>
        /// GETs Url (with Headers and Credential) into OutputPath on a worker; the event is raised
        /// there.
        /// </summary>
        public void Refresh()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                Foundation.NSError error = null;
                try
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(OutputPath)));
                    using (var client = new WebClient())
                    {
                        if (Headers != null)
                            client.Headers.Add(Headers);
                        client.Credentials = Credential;
                        client.DownloadFile(Url, OutputPath);
                    }
                }
                catch (Exception ex)
                {
                    error = new Foundation.NSError(new Foundation.NSString("NSURLErrorDomain"), -1, Foundation.NSDictionary.FromObjectAndKey(new Foundation.NSString(ex.Message), Foundation.NSError.LocalizedDescriptionKey));
                }
                DataExtractingCompletedEvent?.Invoke(this, error);
            });
        }

        public NetworkRequest OriginalNetworkRequest { get { return this; } }

        public System.Collections.Generic.IDictionary<string, string> Constraints { get; } = new System.Collections.Generic.Dictionary<string, string>();
    }
}
