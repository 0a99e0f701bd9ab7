/*
 * Sends external web calls with HttpClient, adding the device id in an X-AM-Session header plus
 * the call's own headers, and returns the status code and body as an ExternalWebCallResult.
 * Execute blocks on ExecuteAsync. ExecuteAsync validates the call and sends it through
 * ReportWebCall. On network or I/O failure it returns the error, and queues a janitor task when
 * the call allows retries. The janitor task stores the call serialized, and Perform sends it again
 * through JanitorWebCall, which sends a URL-encoded body as data=<escaped body>.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UIKit;

using Uri = System.Uri;

namespace Pelvedor.Services
{
    using DataType = Pelvedor.Services.IWebWorkerService.DataType;

    [Foundation.Preserve(AllMembers = true)]
    class WebWorkerService : IWebWorkerService
    {
        /// <summary>
        /// Blocks until ExecuteAsync finishes; exceptions it does not catch come back wrapped in an
        /// AggregateException through Result.
        /// </summary>
        public ExternalWebCallResult Execute(ExternalWebCall webCall)
        {
            // Run off the calling thread, so a caller on the main loop cannot block the answer.
            return Task.Run(() => ExecuteAsync(webCall)).Result;
        }

        /// <summary>
        /// Sends the call and returns the server's answer. A call that cannot reach the server
        /// comes back with the error set; when it allows retries it is handed to the janitor,
        /// which sends it again later.
        /// </summary>
        public async Task<ExternalWebCallResult> ExecuteAsync(ExternalWebCall webCall)
        {
            // Validate runs before the try, so its exceptions are not caught here and queue no
            // retry.
            webCall.Validate();
            try
            {
                return await ReportWebCall(webCall);
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Net.WebException || e is IOException)
            {
                // Only HTTP, web and I/O exceptions land here. An HTTP error status does not throw
                // and is returned as a normal result.
                Debug.Log(MessageType.Service, "Web call to {0} failed: {1}", webCall.Url, e.Message);
                // The task's constructor serializes the call and registers itself through AddItem;
                // nothing here keeps the object.
                if (webCall.RetriesOnFailure > 0)
                    new ExternalWebCallJanitorTask(webCall);
                return new ExternalWebCallResult(webCall) { Error = e };
            }
        }

        private static HttpMethod HttpMethodOf(ExternalWebCall webCall)
        {
            return new HttpMethod(webCall.HttpMethod.ToString());
        }

        private void HandleStreamProgress(ExternalWebCall webCall, int startPercentage, int maxPercentage, int current, int total)
        {
            // Maps the stream position into this call's share of the progress. With start 20,
            // weight 50 and 3000 of 6000 bytes, 50 * 3000 / 6000 = 25 is reported as 45.
            var relativePercentage = maxPercentage * current / total;

            webCall.ReportProgress(relativePercentage + startPercentage);
        }

        #region External Web Call
        /// <summary>
        /// One stored retry of a web call. The constructor that takes a call serializes it; the
        /// parameterless one sets MoveFromLocalStorage and leaves _data to the Serialized setter.
        /// </summary>
        internal class ExternalWebCallJanitorTask : JanitorTask
        {
            private string _data;

            public string Serialized { set {
                    _data = value;  
                }}
            
            internal ExternalWebCallJanitorTask(ExternalWebCall webCall)
            {
                Serialize(webCall);
            }

            internal ExternalWebCallJanitorTask()
            {
                MoveFromLocalStorage = true;
            }

            internal override string StoredData { get { return _data; } }

            /// <summary>
            /// Sends the stored call again; it is done once the server answers without a server
            /// error.
            /// </summary>
            internal override bool Perform()
            {
                var webCall = LocalStorageDeserialisePOJO<ExternalWebCall>(_data);
                try
                {
                    // Result blocks until the call ends, and failures arrive wrapped, hence
                    // GetBaseException below.
                    var result = new WebWorkerService().JanitorWebCall(webCall).Result;
                    // Any status below 500, including 4xx and 3xx, marks the task done; a 5xx or
                    // an exception leaves it to run again.
                    return result.StatusCode < 500;
                }
                catch (Exception e)
                {
                    Debug.Log(MessageType.Service, "Retry of the web call to {0} failed: {1}", webCall.Url, e.GetBaseException().Message);
                    return false;
                }
            }

            private void Serialize(ExternalWebCall webCall)
            {
                _data = LocalStorageSerialisePOJO(webCall);
                AddItem();
            }

        }

        private async Task<ExternalWebCallResult> JanitorWebCall(ExternalWebCall call)
        {
            // Redirects are not followed, so a 3xx reply comes back as the result.
            var handler = new HttpClientHandler { AllowAutoRedirect = false };
            var httpClient = new HttpClient(handler) { BaseAddress = new Uri(call.Url) };

            var request = new HttpRequestMessage(HttpMethodOf(call), call.Url);

            // The device id goes in X-AM-Session first; the call's headers are added without
            // validation after it.
            request.Headers.Add("X-AM-Session", PelveDorProvider.Instance.DeviceId);
            // The call's own headers (e.g. a web service's security token) go with it.
            foreach (var header in call.Headers)
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);

            // GET calls never carry a body, even when HasPayload is set.
            if (call.HasPayload && call.HttpMethod != Pelvedor.Environment.DataProviderMethod.GET)
            {
                StringContent content;
                switch (call.DataType)
                {
                    case DataType.Json:
                        // The JSON body is sent as is, like the report path does.
                        content = new StringContent(call.Body);
                        content.Headers.ContentType.MediaType = "application/json";  
                        break;
                    default: // DataType.Url
                        // For example, a body of a=1&b=2 is sent as data=a%3D1%26b%3D2.
                        content = new StringContent("data=" + Uri.EscapeDataString(call.Body));
                        content.Headers.ContentType.MediaType = "application/x-www-form-urlencoded";
                        break;
                }

                if (call.HasProgress)
                {
                    // PreProgress and PayloadWeight are fractions turned into percent; 0.2 and 0.5
                    // become a start of 20 and a weight of 50.
                    request.Content = new ProgressMessageStreamContent(content.ReadAsStreamAsync().Result,
                        (current, total) => 
                        { 
                            HandleStreamProgress(call, (int)(call.PreProgress * 100), (int)(call.PayloadWeight * 100), current, total);
                        }, 65536);
                }
                else
                    request.Content = content;
            }


            var httpResponseMessage = await httpClient.SendAsync(request);
            var resultString = await httpResponseMessage.Content.ReadAsStringAsync();
            var response = new ExternalWebCallResult(call)
            {
                StatusCode = (int)httpResponseMessage.StatusCode,
                Result = resultString
            };

            return response;                
        } 
        #endregion

        private async Task<ExternalWebCallResult> ReportWebCall(ExternalWebCall webCall)
        {
            // Attach and Detach bracket the call under the name ReportWebCall.
            Watchdog.Instance.Attach("ReportWebCall");

            var handler = new HttpClientHandler { AllowAutoRedirect = false };
            var httpClient = new HttpClient(handler) { BaseAddress = new Uri(webCall.Url) };

            Debug.WriteLine("SendAsync: {0}, {1}", webCall.HttpMethod, webCall.Url);
            var request = new HttpRequestMessage(HttpMethodOf(webCall), webCall.Url);
            request.Headers.Add("X-AM-Session", PelveDorProvider.Instance.DeviceId);
            foreach (var header in webCall.Headers)
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            if (webCall.HasPayload && webCall.HttpMethod != Pelvedor.Environment.DataProviderMethod.GET)
            {
                // Unlike JanitorWebCall, this path sends the body as it is for both data types;
                // only the content type differs.
                var content = new StringContent(webCall.Body);

                switch (webCall.DataType)
                {
                    case DataType.Json:
                        content.Headers.ContentType.MediaType = "application/json"; 
                        break;
                    default: // DataType.Url
                        content.Headers.ContentType.MediaType = "application/x-www-form-urlencoded";
                        break;
                }
                if (webCall.HasProgress)
                {
                    request.Content = new ProgressMessageStreamContent(content.ReadAsStreamAsync().Result,                
                        (current, total) => 
                        { 
                            HandleStreamProgress(webCall, (int)(webCall.PreProgress * 100), (int)(webCall.PayloadWeight * 100), current, total);
                        }, 65536);
                }
                else
                    request.Content = content;
            }

            
            var httpResponseMessage = await httpClient.SendAsync(request);
            var result = await httpResponseMessage.Content.ReadAsStreamAsync();
            var resultString = new StreamReader(result).ReadToEnd();
            // Progress is reset to 0 once the reply has been read.
            if (webCall.HasProgress)
                webCall.ReportProgress(000);

            var response = new ExternalWebCallResult(webCall)
            {
                StatusCode = (int)httpResponseMessage.StatusCode,
                Result = resultString
            };

            Watchdog.Instance.Detach("ReportWebCall");

            return response;
        }
    }
}
