using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Foundation;
using Pelvedor.Services;
using UIKit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pelvedor.Tests
{
    public class StartTests
    {
        [Fact]
        public void Main_shows_the_first_page_of_the_installed_app()
        {
            var output = ProgramHost.Start();

            var screen = UIApplication.DescribeScreen();
            Assert.Contains("text=\"Sample\"", screen);
            Assert.Contains("text=\"News\"", screen);
            Assert.Contains("text=\"About us\"", screen);
            Assert.Contains("text=\"My account\"", screen);
            Assert.Contains(screen.Trim(), output);
            Assert.DoesNotContain("Default.png", screen);
        }

        [Fact]
        public void Without_an_installed_app_the_runtime_is_downloaded_and_launched()
        {
            var folder = Path.Combine(Path.GetTempPath(), "pelvedor-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var zip = Path.Combine(folder, "package.zip");
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(Path.Combine(ProgramHost.SampleInstallation, "applications.xml"), "applications.xml");
                archive.CreateEntryFromFile(Path.Combine(ProgramHost.SampleInstallation, "SAMPLE", "application.xml"), "SAMPLE/application.xml");
            }
            var listener = new HttpListener();
            var port = 40000 + new Random().Next(10000);
            var prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            var server = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    var body = context.Request.Url.AbsolutePath.EndsWith(".json")
                        ? Encoding.UTF8.GetBytes("[{\"Name\":\"package.zip\",\"RunLocation\":\"BOOTLOADER\",\"Source\":\"" + prefix + "package.zip\"}]")
                        : File.ReadAllBytes(zip);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true };
            server.Start();
            var directory = System.Environment.CurrentDirectory;
            System.Environment.SetEnvironmentVariable("PELVEDOR_RUNTIME_URL", prefix + "runtime.json");
            try
            {
                System.Environment.CurrentDirectory = folder;
                ProgramHost.Start(Path.Combine(folder, "runtime") + Path.DirectorySeparatorChar, 3000);
            }
            finally
            {
                System.Environment.CurrentDirectory = directory;
                System.Environment.SetEnvironmentVariable("PELVEDOR_RUNTIME_URL", null);
                listener.Stop();
            }

            Assert.True(File.Exists(Path.Combine(folder, "runtime", "applications.xml")));
            Assert.Contains("text=\"My account\"", UIApplication.DescribeScreen());
        }

        [Fact]
        public void Rebooting_reruns_the_launch_with_the_current_app()
        {
            ProgramHost.Start();
            var app = (AppDelegate)UIApplication.SharedApplication.Delegate;
            var before = UIApplication.SharedApplication.KeyWindow.RootViewController;

            app.RebootEnviroment();
            UIApplication.RunUntilDone();

            var root = (UINavigationController)UIApplication.SharedApplication.KeyWindow.RootViewController;
            Assert.Same(before, root);
            Assert.Contains("text=\"Sample\"", UIApplication.DescribeScreen());
        }

        class Listener : INotifyEnterBackground
        {
            public int Entered, Left;
            public void OnAppEnterBackground() => Entered++;
            public void OnAppLeaveBackground() => Left++;
        }

        [Fact]
        public void Background_and_foreground_reach_the_signals_and_listeners()
        {
            ProgramHost.Start();
            var app = (AppDelegate)UIApplication.SharedApplication.Delegate;
            var listener = new Listener();
            var signals = new System.Collections.Generic.List<Signals>();
            Action<Signals> record = signals.Add;
            ContextService.Context.CustomSignal += record;
            try
            {
                app.RegisterForBackgroundNotifications(listener);
                app.RegisterForBackgroundNotifications(listener);

                app.DidEnterBackground(UIApplication.SharedApplication);
                app.WillEnterForeground(UIApplication.SharedApplication);
                app.DidEnterBackground(UIApplication.SharedApplication);
            }
            finally
            {
                ContextService.Context.CustomSignal -= record;
            }

            Assert.Equal(new[] { Signals.ApplicationDidEnterBackground, Signals.ApplicationDidEnterForeground, Signals.ApplicationDidEnterBackground }, signals.ToArray());
            Assert.Equal(1, listener.Entered);
            Assert.Equal(1, listener.Left);
        }
    }
}
