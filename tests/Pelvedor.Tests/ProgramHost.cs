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
