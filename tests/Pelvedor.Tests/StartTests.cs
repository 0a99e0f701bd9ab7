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
        public void The_launch_makes_the_backends_manager_with_the_app_and_logs_no_exception()
        {
            var output = ProgramHost.Start();

            Assert.DoesNotContain("Exception", output);
            Assert.Same(ContextService.Context.GetApplicationOrNull(), MitaDexManager.Backbone.DreamApp);
        }

        [Fact]
        public void The_apps_theme_colours_and_fonts_show_on_the_first_page()
        {
            ProgramHost.Start();

            var screen = UIApplication.DescribeScreen();
            Assert.Contains("background=#EEF3F8", screen);
            Assert.Contains("text=\"Sample\" color=#1F3A5F", screen);
            Assert.Contains("text=\"News\" color=#2E5E8C font=\"Georgia 17\"", screen);
        }

        [Fact]
        public void The_host_takes_a_users_taps_typing_and_going_back()
        {
            var output = ProgramHost.Start(input: "tap News\nback\ntap Stories\ntap Second story\ntap System/button_up\nback\nback\n" +
                "tap My account\ntype name@example.com=joe@example.com\ntap Nowhere\nwave\n");

            var screens = output.Split(new[] { "\n> " }, StringSplitOptions.None);
            Assert.Equal(12, screens.Length);
            Assert.StartsWith("tap News", screens[1]);
            Assert.Contains("title=\"News\"", screens[1]);
            Assert.Contains("title=\"Sample\"", screens[2]);
            // A table row is selected through its source; a segment fires its control's ValueChanged.
            Assert.Contains("title=\"Second story\"", screens[4]);
            Assert.Contains("title=\"First story\"", screens[5]);
            Assert.Contains("title=\"Stories\"", screens[6]);
            Assert.Contains("title=\"Sample\"", screens[7]);
            Assert.Contains("text=\"joe@example.com\"", screens[9]);
            Assert.Contains("No view shows \"Nowhere\".", screens[10]);
            Assert.Contains("Unknown command: wave", screens[11]);
            Assert.Contains("title=\"My account\"", screens[11]);
        }

        [Fact]
        public void The_first_page_and_its_script_are_built_once()
        {
            var installation = ProgramHost.CopySample("pelvedor-once-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("int taps = 0", "int taps = 0\nwriteln(\"Home built\")"));

            var output = ProgramHost.Start(installation);

            Assert.Single(output.Split('\n'), line => line == "Home built");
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

            // The app's own delegate went on after the download: it goes to the background and back.
            var app = UIApplication.SharedApplication;
            app.Delegate.DidEnterBackground(app);
            app.Delegate.WillEnterForeground(app);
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
