using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Pelvedor
{
    /// <summary>
    /// Sends the data sources' network requests on a worker and hands each answer (null when the
    /// call failed) to the callback the request was started with, or the one it is sent again
    /// with, one answer at a time.
    /// </summary>
    internal class WebDataController
    {
        internal static readonly WebDataController SharedController = new WebDataController();

        readonly Dictionary<string, Action<string>> callbacks = new Dictionary<string, Action<string>>();
        readonly Dictionary<string, NetworkRequest> requests = new Dictionary<string, NetworkRequest>();
        readonly HashSet<string> running = new HashSet<string>();
        readonly object delivering = new object();

        internal void StartRequest(NetworkRequest request, Action<string> onData)
        {
            lock (requests)
            {
                requests[request.Header] = request;
                callbacks[request.Header] = onData;
            }
            Send(request.Header);
        }

        /// <summary>
        /// The data of url is due: the target is told on a worker, so it can start its request.
        /// </summary>
        internal void DownloadDataFromUrl(string url, IUrlDataUpdated<string> target)
        {
            Task.Run(() => target.UrlDataUpdated(url));
        }

        /// <summary>
        /// Sends again the started request with this address line, unless it is still running;
        /// onCompleted, when given, gets the answer (null, with the error, when the call failed)
        /// in place of the request's callback.
        /// </summary>
        internal void DownloadDataFromUrl(string url, IUrlDataUpdated<string> target, string header, string body, Action<string, Exception> onCompleted = null)
        {
            Send(header, onCompleted);
        }

        void Send(string header, Action<string, Exception> onCompleted = null)
        {
            NetworkRequest request;
            Action<string> onData;
            lock (requests)
            {
                if (!requests.TryGetValue(header, out request) || !running.Add(header))
                    return;
                onData = callbacks[header];
            }
            Task.Run(() =>
            {
                string answer = null;
                Exception error = null;
                try
                {
                    using (var client = new WebClient())
                    {
                        client.Headers.Add(request.Headers);
                        if (request.Method == RequestType.POST)
                        {
                            client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded;charset=UTF-8";
                            answer = client.UploadString(request.Header, request.Body);
                        }
                        else
                        {
                            answer = client.DownloadString(request.Header);
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                    Log.Debug("Request {0} failed: {1}", request.Header, ex.Message);
                }
                lock (requests)
                {
                    running.Remove(header);
                }
                lock (delivering)
                {
                    if (onCompleted != null)
                        onCompleted(answer, error);
                    else
                        onData(answer);
                }
            });
        }
    }
}
