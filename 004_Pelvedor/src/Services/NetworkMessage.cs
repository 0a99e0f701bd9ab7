using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Pelvedor.Services
{
    /// <summary>
    /// A message to a server: requests to paths under a base address (or to an absolute address),
    /// sent on a worker thread. The completion gets whether the server answered with success, and
    /// the body of the answer.
    /// </summary>
    internal class NetworkMessage
    {
        readonly string baseUrl;

        internal NetworkMessage(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }

        /// <summary>
        /// The request the message sends with.
        /// </summary>
        internal NetworkMessage Request
        {
            get { return this; }
        }

        internal void UseRequest(Action<NetworkMessage> use)
        {
            use(this);
        }

        internal void SendAsync(string method, string path, Action<bool, string> completed)
        {
            SendAsync(method, path, null, completed);
        }

        /// <summary>
        /// Sends to the base address itself; the state only tells who asks.
        /// </summary>
        internal void SendAsync(string method, object state, Action<bool, string> completed)
        {
            SendAsync(method, null, null, completed);
        }

        internal void SendAsync(string method, string path, string body, Action<bool, string> completed)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                bool success;
                string reply;
                try
                {
                    reply = Send(method, Address(path), body);
                    success = true;
                }
                catch (Exception e)
                {
                    Debug.LogError(MessageType.Service, "{0} {1} failed: {2}", method, path, e.Message);
                    var response = e is WebException ? ((WebException)e).Response : null;
                    reply = null;
                    if (response != null)
                        using (var reader = new StreamReader(response.GetResponseStream()))
                            reply = reader.ReadToEnd();
                    success = false;
                }
                if (completed != null)
                    completed(success, reply);
            });
        }

        /// <summary>
        /// The address of a path: an absolute address as it is, else the path under the base
        /// address.
        /// </summary>
        internal string Address(string path)
        {
            Uri absolute;
            if (!string.IsNullOrEmpty(path) && Uri.TryCreate(path, UriKind.Absolute, out absolute) && absolute.Scheme.StartsWith("http"))
                return path;
            if (string.IsNullOrEmpty(path))
                return baseUrl;
            return (baseUrl ?? string.Empty).TrimEnd('/') + "/" + path.TrimStart('/');
        }

        static string Send(string method, string address, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = method;
            request.Timeout = 30000;
            if (body != null)
            {
                var data = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json";
                request.ContentLength = data.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
