using System;
using System.IO;
using System.Linq;
using Pelvedor.Services;
using UIKit;

namespace Pelvedor.Tests
{
    /// <summary>
    /// Starts the program as mono does: Application.Main through the stand-in host, with the given
    /// installation (the sample one by default). Returns what the program printed.
    /// </summary>
    static class ProgramHost
    {
        /// <summary>
        /// The view and all the views under it.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<UIView> All(UIView view) => new[] { view }.Concat(view.Subviews.SelectMany(All));

        internal static string SampleInstallation => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "runtime") + Path.DirectorySeparatorChar;

        /// <summary>
        /// A copy of the sample installation in a new temporary folder, for a test to change; without the rows
        /// and files that earlier runs kept in its cache.
        /// </summary>
        internal static string CopySample(string prefix)
        {
            var folder = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            var cache = Path.Combine(SampleInstallation, "Cache") + Path.DirectorySeparatorChar;
            foreach (var file in Directory.GetFiles(SampleInstallation, "*", SearchOption.AllDirectories).Where(f => !f.StartsWith(cache, StringComparison.Ordinal)))
            {
                var target = Path.Combine(folder, file.Substring(SampleInstallation.Length));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return folder;
        }

        static Servers.Server backend;

        /// <summary>
        /// Starts the backend's replacement in-process on a free port, on a copy of its data, and points the
        /// program's portal setting at it; stops the one started before. Returns it.
        /// </summary>
        internal static Servers.Server StartBackend()
        {
            backend?.Stop();
            var data = Path.Combine(Path.GetTempPath(), "pelvedor-backend-" + Guid.NewGuid().ToString("N"));
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(data, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            backend = new Servers.Server(data);
            System.Environment.SetEnvironmentVariable("PELVEDOR_PORTAL_URL", backend.Start(0) + "webservice.svc/");
            return backend;
        }

        /// <summary>
        /// The navigation at the root of the key window, where the program pushes its screens.
        /// </summary>
        internal static UINavigationController Root => (UINavigationController)UIApplication.SharedApplication.KeyWindow.RootViewController;

        /// <summary>
        /// The page or item of the running application with the name.
        /// </summary>
        internal static ApplicationItem Item(string name) => ContextService.Context.GetApplicationOrNull().Items.First(i => i.Name == name);

        /// <summary>
        /// The label under the view that shows the text; null when there is none.
        /// </summary>
        internal static UIView Find(UIView view, string text)
        {
            if ((view as UILabel)?.Text == text)
                return view;
            return view.Subviews.Select(v => Find(v, text)).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// Runs the main loop until the condition holds (work from other threads, e.g. a web call, included),
        /// for ten seconds at most.
        /// </summary>
        internal static void RunUntil(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            do
                UIApplication.RunUntilDone();
            while (!condition() && DateTime.UtcNow < end);
        }

        /// <summary>
        /// Ends the view's tap gesture as a user's tap does, then runs the main loop.
        /// </summary>
        internal static void Tap(UIView view)
        {
            var tap = view.GestureRecognizers.OfType<UITapGestureRecognizer>().Single();
            tap.Reset();
            tap.State = UIGestureRecognizerState.Ended;
            UIApplication.RunUntilDone();
        }

        /// <summary>
        /// Runs the program; the input is what a user types at the host, one command a line (none by default);
        /// a reader gives it line by line as the run asks (a line may depend on what the run did before).
        /// </summary>
        internal static string Start(string installation = null, int idleMilliseconds = 200, string input = null, TextReader reader = null)
        {
            ContextService.Context.InstallationPath = installation ?? SampleInstallation;
            ContextService.Context.DrawingNumber = "";
            UIApplication.IdleWait = TimeSpan.FromMilliseconds(idleMilliseconds);
            var output = new StringWriter();
            var console = Console.Out;
            var keyboard = Console.In;
            Console.SetOut(output);
            Console.SetIn(reader ?? new StringReader(input ?? ""));
            try
            {
                typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(console);
                Console.SetIn(keyboard);
            }
            return output.ToString();
        }
    }
}
