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
        private void HandleStreamProgress(ExternalWebCall webCall, int startPercentage, int maxPercentage, int current, int total)
        {
            // Scales the chunk fraction into the slice this call owns, e.g. weight 60, 300 of 1200
            // bytes sent gives 15. A total of zero throws a divide-by-zero.
            var relativePercentage = maxPercentage * current / total;

            // Adds the offset of the work done before this call, so with PreProgress 0.2 the
            // example above reports 35.
            webCall.Progress(relativePercentage + startPercentage);
        }

        #region External Web Call
        internal class ExternalWebCallJanitorTask : JanitorTask
        {
            private string _data;

            /// <summary>
            /// Write-only, so a task restored from storage gets its data through this setter.
            /// </summary>
            public string Serialized { set {
                    _data = value;  
                }}
            
            internal ExternalWebCallJanitorTask(ExternalWebCall webCall)
            {
                Serialize(webCall);
            }

            /// <summary>
            /// Parameterless form used when the task is rebuilt from local storage instead of being
            /// built from a live call.
            /// </summary>
            internal ExternalWebCallJanitorTask()
            {
                MoveFromLocalStorage = true;
            }

            private void Serialize(ExternalWebCall webCall)
            {
                // The call is serialised before AddItem, so the queued item already holds its
                // data.
                _data = LocalStorageSerialisePOJO(webCall);
                AddItem();
            }

        }

        private async Task<ExternalWebCallResult> JanitorWebCall(ExternalWebCall call)
        {
            // Redirects are not followed, so a 3xx comes back as the status code and its body
            // instead of the target page.
            var handler = new HttpClientHandler { AllowAutoRedirect = false };
            var httpClient = new HttpClient(handler) { BaseAddress = new Uri(call.Url) };

            var request = new HttpRequestMessage(call.Method, call.Url);

            // Every request carries the device id as the session header, including GET calls.
            request.Headers.Add("X-AM-Session", PelveDorProvider.Instance.DeviceId);

            // A GET never carries a body, even when a payload is set.
            if (call.HasPayload && call.Method != HttpMethod.Get)
            {
                StringContent content;
                switch (call.DataType)
                {
                    case DataType.Json:
                        // The JSON body is URI-escaped as a whole before sending, unlike the
                        // report path, which sends the payload as is.
                        content = new StringContent(Uri.EscapeUriString(call.Payload));
                        content.Headers.ContentType.MediaType = "application/json";  
                        break;
                    default: // DataType.Url
                        // Form mode wraps the whole payload in a single escaped "data" field.
                        content = new StringContent("data=" + Uri.EscapeDataString(call.Payload));
                        content.Headers.ContentType.MediaType = "application/x-www-form-urlencoded";
                        break;
                }

                if (call.Progress != null)
                {
                    // Reading the stream with .Result blocks the calling thread until the content
                    // stream is ready; chunks of 65536 bytes drive the progress callback.
                    request.Content = new ProgressMessageStreamContent(content.ReadAsStreamAsync().Result,
                        (current, total) => 
                        { 
                            // PreProgress and PayloadWeight are fractions turned into whole
                            // percent; casting drops the decimals.
                            HandleStreamProgress(call, (int)(call.PreProgress * 100), (int)(call.PayloadWeight * 100), current, total);
                        }, 65536);
                }
                else
                    request.Content = content;
            }


            var httpResponseMessage = await httpClient.SendAsync(request);
            var resultString = await httpResponseMessage.Content.ReadAsStringAsync();
            var response = new ExternalWebCallResult()
            {
                StatusCode = (int)httpResponseMessage.StatusCode,
                Payload = resultString
            };

            return response;                
        } 
        #endregion

        private async Task<ExternalWebCallResult> ReportWebCall(ExternalWebCall webCall)
        {
            // Detach is only reached when the send and read complete; an exception leaves the
            // watchdog attached.
            Watchdog.Instance.Attach("ReportWebCall");

            var handler = new HttpClientHandler { AllowAutoRedirect = false };
            var httpClient = new HttpClient(handler) { BaseAddress = new Uri(webCall.Url) };

            Debug.WriteLine("SendAsync: {0}, {1}", webCall.HttpMethod, webCall.Url);
            var request = new HttpRequestMessage(webCall.HttpMethod, webCall.Url);
            request.Headers.Add("X-AM-Session", PelveDorProvider.Instance.DeviceId);
            if (webCall.HasPayload && webCall.HttpMethod != HttpMethod.Get)
            {
                // The payload goes out unescaped in both modes, so it must already be valid JSON
                // or form-encoded text.
                var content = new StringContent(webCall.Payload);

                switch (webCall.DataType)
                {
                    case DataType.Json:
                        content.Headers.ContentType.MediaType = "application/json"; 
                        break;
                    default: // DataType.Url
                        content.Headers.ContentType.MediaType = "application/x-www-form-urlencoded";
                        break;
                }
                if (webCall.Progress != null)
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
            // Resets the reported progress to zero once the response body has been read.
            if (webCall.Progress != null)
                webCall.Progress(000);

            var response = new ExternalWebCallResult()
            {
                StatusCode = (int)httpResponseMessage.StatusCode,
                Payload = resultString
            };

            Watchdog.Instance.Detach("ReportWebCall");

            return response;
        }
    }
}
