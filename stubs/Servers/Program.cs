// Replacement of the app's backends for this project's runs and tests: starts the server on
// 127.0.0.1 and serves until stdin ends or Ctrl+C.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Pelvedor.Servers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8085;
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port))
                {
                    i++;
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: Pelvedor.Servers.exe [--port N] [--data DIR]");
                    return 2;
                }
            }

            var server = new Server(data);
            Console.WriteLine("Listening on " + server.Start(port));

            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                done.Set();
            };
            // A program started in the background reads stdin from /dev/null: it serves until killed.
            if (!StdinIsDevNull())
            {
                var reader = new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    done.Set();
                });
                reader.IsBackground = true;
                reader.Start();
            }
            done.WaitOne();
            server.Stop();
            return 0;
        }

        [DllImport("libc")]
        static extern IntPtr readlink(string path, byte[] buffer, IntPtr size);

        static bool StdinIsDevNull()
        {
            try
            {
                var buffer = new byte[256];
                int length = (int)readlink("/proc/self/fd/0", buffer, (IntPtr)buffer.Length);
                return length > 0 && Encoding.ASCII.GetString(buffer, 0, length) == "/dev/null";
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
