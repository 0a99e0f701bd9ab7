using System;
using System.IO;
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
        internal static string SampleInstallation => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "runtime") + Path.DirectorySeparatorChar;

        /// <summary>
        /// A copy of the sample installation in a new temporary folder, for a test to change.
        /// </summary>
        internal static string CopySample(string prefix)
        {
            var folder = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            foreach (var file in Directory.GetFiles(SampleInstallation, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(folder, file.Substring(SampleInstallation.Length));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return folder;
        }

        internal static string Start(string installation = null, int idleMilliseconds = 200)
        {
            ContextService.Context.InstallationPath = installation ?? SampleInstallation;
            ContextService.Context.DrawingNumber = "";
            UIApplication.IdleWait = TimeSpan.FromMilliseconds(idleMilliseconds);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
