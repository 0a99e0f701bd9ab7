using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Pelvedor.IoC;
using Pelvedor.Services;
using Xunit;

namespace Pelvedor.Tests
{
    public partial class ServiceTests
    {
        [Fact]
        public void Web_worker_sends_the_body_with_the_session_header_and_returns_the_answer()
        {
            ProgramHost.Start();
            var worker = ServiceLocator.Get<IWebWorkerService>();
            using (var server = new LocalServer(request => "{\"ok\":true}"))
            {
                var json = new ExternalWebCall(server.Url + "api/save", Environment.DataProviderMethod.POST) { Body = "{\"name\":\"Anna\"}" };
                json.DataType = IWebWorkerService.DataType.Json;
                var result = worker.Execute(json);

                Assert.Null(result.Error);
                Assert.Equal(200, result.StatusCode);
                Assert.Equal("{\"ok\":true}", result.Result);
                var seen = server.Requests[0];
                Assert.Equal("POST", seen.Method);
                Assert.Equal(PelveDorProvider.Instance.DeviceId, seen.Session);
                Assert.False(string.IsNullOrEmpty(seen.Session));
                Assert.StartsWith("application/json", seen.ContentType);
                Assert.Equal("{\"name\":\"Anna\"}", seen.Body);

                var form = new ExternalWebCall(server.Url + "api/form", Environment.DataProviderMethod.POST) { Body = "a=1&b=2" };
                Assert.Equal(200, worker.Execute(form).StatusCode);
                Assert.StartsWith("application/x-www-form-urlencoded", server.Requests[1].ContentType);
                Assert.Equal("a=1&b=2", server.Requests[1].Body);
            }
        }

        [Fact]
        public void Web_worker_sends_no_body_with_a_get()
        {
            ProgramHost.Start();
            using (var server = new LocalServer(request => "answer"))
            {
                var call = new ExternalWebCall(server.Url + "api/get") { Body = "ignored" };
                var result = ServiceLocator.Get<IWebWorkerService>().Execute(call);

                Assert.Equal("answer", result.Result);
                Assert.Equal("GET", server.Requests[0].Method);
                Assert.Equal("", server.Requests[0].Body);
            }
        }

        [Fact]
        public void A_failed_call_is_kept_in_janitor_dat_and_sent_again_when_the_server_is_back()
        {
            ProgramHost.Start();
            var janitor = ServiceLocator.Get<IJanitorService>();
            var port = LocalServer.FreePort();
            var url = "http://127.0.0.1:" + port + "/api/retry";
            var call = new ExternalWebCall(url, Environment.DataProviderMethod.POST) { Body = "{\"order\":7}", RetriesOnFailure = 3 };
            call.DataType = IWebWorkerService.DataType.Json;

            var result = ServiceLocator.Get<IWebWorkerService>().Execute(call);

            Assert.NotNull(result.Error);
            Assert.Contains(url, File.ReadAllText(JanitorService.StoragePath));

            using (var server = new LocalServer(request => "stored", port))
            {
                janitor.EnqueueTask(new JanitorTask("wake", null));
                Assert.True(server.WaitFor(1, TimeSpan.FromSeconds(20)));
                Assert.Equal("/api/retry", server.Requests[0].Path);
                Assert.Equal("{\"order\":7}", server.Requests[0].Body);
                Assert.Equal(PelveDorProvider.Instance.DeviceId, server.Requests[0].Session);
                Assert.StartsWith("application/json", server.Requests[0].ContentType);
                // The janitor may delete its file between a look and a read.
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    try
                    {
                        return !File.ReadAllText(JanitorService.StoragePath).Contains(url);
                    }
                    catch (FileNotFoundException)
                    {
                        return true;
                    }
                }, TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public void A_failed_call_without_retries_is_not_kept()
        {
            ProgramHost.Start();
            var url = "http://127.0.0.1:" + LocalServer.FreePort() + "/api/once";

            var result = ServiceLocator.Get<IWebWorkerService>().Execute(new ExternalWebCall(url, Environment.DataProviderMethod.POST) { Body = "x" });

            Assert.NotNull(result.Error);
            Assert.False(File.Exists(JanitorService.StoragePath) && File.ReadAllText(JanitorService.StoragePath).Contains(url));
        }

        static Cache<string, string> TextCache(string folder)
        {
            DynamicConvertorDelegate<string, string> text = (request, buffer) => Encoding.UTF8.GetString(buffer);
            return new Cache<string, string>(null, text, (request, buffer) => Encoding.UTF8.GetString(buffer), "news", folder) { UseMemoryCache = true };
        }

        static string Load(Cache<string, string> cache, string url)
        {
            var request = new InternalDataRequest("news", url, "news.xml", "feeds");
            var done = new ManualResetEventSlim();
            request.RequestCompleted += (s, e) => done.Set();
            var item = cache[request];
            if (item != null)
                return item;
            Assert.True(done.Wait(TimeSpan.FromSeconds(15)));
            return cache[new InternalDataRequest("news", url, "news.xml", "feeds")];
        }

        [Fact]
        public void A_second_request_for_the_same_url_is_answered_from_the_cache()
        {
            ProgramHost.Start();
            var folder = Path.Combine(Path.GetTempPath(), "pelvedor-cache-" + Guid.NewGuid().ToString("N"));
            using (var server = new LocalServer(request => "<news>first</news>") { Gzip = true })
            {
                var cache = TextCache(folder);

                Assert.Equal("<news>first</news>", Load(cache, server.Url + "news.xml"));
                Assert.Equal("<news>first</news>", Load(cache, server.Url + "news.xml"));

                Assert.Single(server.Requests);
                Assert.Contains("gzip", server.Requests[0].AcceptEncoding);
            }
        }

        [Fact]
        public void Url_cache_downloads_a_url_once_while_it_is_fresh()
        {
            ProgramHost.Start();
            using (var server = new LocalServer(request => "{\"data\":[]}") { Gzip = true })
            {
                var cache = new UrlCache<string, string>(10, "feeds", null, stream => new StreamReader(stream).ReadToEnd(), TimeSpan.FromHours(1));
                var url = server.Url + "feed";
                for (int i = 0; i < 2; i++)
                {
                    var done = new ManualResetEventSlim();
                    cache.BeginGetData(url, done.Set, e => { throw e; });
                    Assert.True(done.Wait(TimeSpan.FromSeconds(15)));
                    Assert.Equal("{\"data\":[]}", cache[url]);
                }

                Assert.Single(server.Requests);
            }
        }

        [Fact]
        public void An_item_that_goes_releases_all_the_images_it_subscribed_to()
        {
            ProgramHost.Start();
            var images = new ImageCache<string>();
            var item = new ApplicationItem(Guid.NewGuid(), "News", null);
            images.Subscribe(item, "logo");
            images.Subscribe(item, "banner");
            Assert.Equal(new[] { "logo", "banner" }, item.RegisteredListeners);

            images.Unsubscribe(item);

            Assert.Empty(item.RegisteredListeners);
        }

        [Fact]
        public void A_304_answer_serves_the_cached_body()
        {
            ProgramHost.Start();
            var folder = Path.Combine(Path.GetTempPath(), "pelvedor-cache-" + Guid.NewGuid().ToString("N"));
            using (var server = new LocalServer(request => request.IfModifiedSince == null ? "<news>stored</news>" : null))
            {
                server.LastModified = DateTime.UtcNow.AddDays(-1).ToString("R");
                Assert.Equal("<news>stored</news>", Load(TextCache(folder), server.Url + "news.xml"));
                var stored = Path.Combine(folder, "news", "feeds", "news.xml");
                Assert.True(SpinWait.SpinUntil(() => File.Exists(stored) && File.ReadAllText(stored) == "<news>stored</news>", TimeSpan.FromSeconds(10)));

                // A new session knows no files yet: it asks the server whether the stored copy changed.
                Assert.Equal("<news>stored</news>", Load(TextCache(folder), server.Url + "news.xml"));

                Assert.Equal(2, server.Requests.Count);
                Assert.NotNull(server.Requests[1].IfModifiedSince);
            }
        }

        /// <summary>
        /// An HTTP server on 127.0.0.1 that records what it is sent and answers with the body the
        /// test gives (a null body answers 304 Not Modified).
        /// </summary>
        internal sealed class LocalServer : IDisposable
        {
            internal sealed class Seen
            {
                internal string Method, Path, Session, ContentType, Body, IfModifiedSince, AcceptEncoding;
            }

            readonly HttpListener listener = new HttpListener();
            readonly Func<Seen, string> answer;
            readonly List<Seen> requests = new List<Seen>();
            readonly Thread thread;

            internal string Url { get; }
            internal bool Gzip { get; set; }
            internal string LastModified { get; set; }

            internal LocalServer(Func<Seen, string> answer, int port = 0)
            {
                this.answer = answer;
                Url = "http://127.0.0.1:" + (port == 0 ? FreePort() : port) + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            internal static int FreePort()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }

            internal List<Seen> Requests
            {
                get { lock (requests) return new List<Seen>(requests); }
            }

            internal bool WaitFor(int count, TimeSpan timeout)
            {
                return SpinWait.SpinUntil(() => Requests.Count >= count, timeout);
            }

            void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch { return; }
                    var request = context.Request;
                    var seen = new Seen
                    {
                        Method = request.HttpMethod,
                        Path = request.Url.AbsolutePath,
                        Session = request.Headers["X-AM-Session"],
                        ContentType = request.ContentType ?? "",
                        IfModifiedSince = request.Headers["If-Modified-Since"],
                        AcceptEncoding = request.Headers["Accept-Encoding"],
                        Body = new StreamReader(request.InputStream).ReadToEnd()
                    };
                    var body = answer(seen);
                    lock (requests) requests.Add(seen);
                    var response = context.Response;
                    if (LastModified != null)
                        response.Headers["Last-Modified"] = LastModified;
                    if (body == null)
                    {
                        response.StatusCode = 304;
                        response.Close();
                        continue;
                    }
                    var bytes = Encoding.UTF8.GetBytes(body);
                    if (Gzip)
                    {
                        var packed = new MemoryStream();
                        using (var zip = new System.IO.Compression.GZipStream(packed, System.IO.Compression.CompressionMode.Compress))
                            zip.Write(bytes, 0, bytes.Length);
                        bytes = packed.ToArray();
                        response.Headers["Content-Encoding"] = "gzip";
                    }
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    response.Close();
                }
            }

            public void Dispose()
            {
                listener.Stop();
                listener.Close();
            }
        }
    }
}
