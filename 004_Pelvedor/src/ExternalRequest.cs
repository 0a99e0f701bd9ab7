using System;
using System.IO;

namespace Pelvedor
{
    /// <summary>
    /// Request whose fetch and save steps are supplied as delegates rather than built in.
    /// </summary>
    internal class ExternalRequest<TData> : IDataRequest
    {

        #region url property 
        string _url;
        public string Url { get => _url; set => _url = value; }
        #endregion url property 

        #region OutputPath property 
        public string OutputPath { get; private set; }

        public string Filepath { get => OutputPath; }
        #endregion OutputPath property 

        #region PerformRequestHandler property 
        PerformRequestDelegate<TData> _performRequestHandler;
        internal PerformRequestDelegate<TData> PerformRequestHandler { get => _performRequestHandler; set => _performRequestHandler = value; }
        #endregion PerformRequestHandler property 

        #region SaveHandler property 
        Action<TData, string> _saveHandler;
        internal Action<TData, string> SaveHandler { get => _saveHandler; set => _saveHandler = value; }
        #endregion SaveHandler property 

        /// <summary>
        /// Handlers stay null here and must be assigned through the properties before use. url and
        /// filename must be non-empty.
        /// </summary>
        public ExternalRequest(string url, string filename, string folder)
        {
            if (string.IsNullOrEmpty(url)) { throw new ArgumentNullException("url"); }
            if (string.IsNullOrEmpty(filename)) { throw new ArgumentNullException("filename"); }

            _url = url;
            OutputPath = string.IsNullOrEmpty(folder) ? filename : Path.Combine(folder, filename);
        }

        /// <summary>
        /// Same checks as above, and both handlers are set in one step.
        /// </summary>
        public ExternalRequest(string url, string filename, string folder, PerformRequestDelegate<TData> performRequestHandler, Action<TData, string> saveHandler)
        {
            if (string.IsNullOrEmpty(url)) { throw new ArgumentNullException("url"); }
            if (string.IsNullOrEmpty(filename)) { throw new ArgumentNullException("filename"); }

            _url = url;
            OutputPath = string.IsNullOrEmpty(folder) ? filename : Path.Combine(folder, filename);

            _performRequestHandler = performRequestHandler;
            _saveHandler = saveHandler;
        }

        public event DataExtractingCompleteEventHandler DataExtractingCompletedEvent;

        /// <summary>
        /// Fetches through PerformRequestHandler and stores through SaveHandler on a worker; the
        /// event is raised there.
        /// </summary>
        public void Refresh()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                Foundation.NSError error = null;
                try
                {
                    _saveHandler(_performRequestHandler(_url), OutputPath);
                }
                catch (Exception ex)
                {
                    error = new Foundation.NSError(new Foundation.NSString("NSURLErrorDomain"), -1, Foundation.NSDictionary.FromObjectAndKey(new Foundation.NSString(ex.Message), Foundation.NSError.LocalizedDescriptionKey));
                }
                DataExtractingCompletedEvent?.Invoke(this, error);
            });
        }

        public NetworkRequest OriginalNetworkRequest { get { return null; } }

        public System.Collections.Generic.IDictionary<string, string> Constraints { get; } = new System.Collections.Generic.Dictionary<string, string>();
    }
}
