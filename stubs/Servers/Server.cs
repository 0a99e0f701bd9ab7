// Replacement of the app's backends for this project's runs and tests: an HttpListener on
// 127.0.0.1 that hands each request to the API file whose route takes it, and the data folder
// those files read and write.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Pelvedor.Servers
{
    public class Server
    {
        readonly Router router = new Router();
        HttpListener listener;

        /// <summary>
        /// Held around every read and write of the data folder's files.
        /// </summary>
        internal readonly object Sync = new object();

        public Server(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            foreach (var type in typeof(Server).Assembly.GetTypes())
            {
                if (typeof(IApi).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                {
                    ((IApi)Activator.CreateInstance(type, true)).Register(router, this);
                }
            }
        }

        public string DataFolder { get; private set; }

        public string BaseAddress { get; private set; }

        /// <summary>
        /// Starts serving on 127.0.0.1 at the port (0: a free one) and returns the base address.
        /// </summary>
        public string Start(int port)
        {
            if (listener != null)
            {
                throw new InvalidOperationException("The server is already started.");
            }
            for (int attempt = 0; listener == null; attempt++)
            {
                int chosen = port != 0 ? port : FreePort();
                var candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    candidate.Close();
                    continue;
                }
                listener = candidate;
                BaseAddress = "http://127.0.0.1:" + chosen + "/";
            }
            var loop = new Thread(Serve);
            loop.IsBackground = true;
            loop.Name = "Pelvedor.Servers";
            loop.Start(listener);
            return BaseAddress;
        }

        public void Stop()
        {
            var stopping = listener;
            listener = null;
            if (stopping != null)
            {
                stopping.Stop();
                stopping.Close();
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Serve(object state)
        {
            var serving = (HttpListener)state;
            while (serving.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = serving.GetContext();
                }
                catch (Exception)
                {
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            var exchange = new Exchange(context);
            try
            {
                if (!router.Dispatch(exchange))
                {
                    exchange.Text(404, "Not found");
                }
            }
            catch (ObjectDisposedException)
            {
                // HttpListener answered by itself (411 to a POST without Content-Length).
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try
                {
                    exchange.Text(500, e.Message);
                }
                catch (Exception)
                {
                }
            }
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + exchange.Status);
            context.Response.Close();
        }

        /// <summary>
        /// Whether the name is a plain file name (letters, digits, '_', '-', '.'; no leading '.').
        /// </summary>
        internal static bool IsPlainName(string name)
        {
            if (string.IsNullOrEmpty(name) || name[0] == '.')
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '-' && c != '.')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The file of the data folder's subfolder whose name is the given one (case-insensitive)
        /// with one of the extensions, or null.
        /// </summary>
        internal string FindFile(string folder, string name, params string[] extensions)
        {
            string directory = Path.Combine(DataFolder, folder);
            if (!IsPlainName(name) || !Directory.Exists(directory))
            {
                return null;
            }
            foreach (string extension in extensions)
            {
                foreach (string file in Directory.GetFiles(directory))
                {
                    if (string.Equals(Path.GetFileName(file), name + extension, StringComparison.OrdinalIgnoreCase))
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The table of data/tables/{name}.xml, or null when there is none.
        /// </summary>
        internal DataTable LoadTable(string name)
        {
            lock (Sync)
            {
                string path = FindFile("tables", name, ".xml");
                if (path == null)
                {
                    return null;
                }
                var data = new DataSet();
                data.ReadXml(path, XmlReadMode.ReadSchema);
                return data.Tables.Contains(name) ? data.Tables[name] : data.Tables[0];
            }
        }

        /// <summary>
        /// Writes the table, with its schema, to data/tables/{name}.xml.
        /// </summary>
        internal void SaveTable(string name, DataTable table)
        {
            lock (Sync)
            {
                table.AcceptChanges();
                string path = FindFile("tables", name, ".xml") ?? Path.Combine(DataFolder, "tables", name + ".xml");
                table.DataSet.WriteXml(path, XmlWriteMode.WriteSchema);
            }
        }

        /// <summary>
        /// Appends a post to data/posted/{name}.log: timestamp, content type and body, tab-separated.
        /// </summary>
        internal void AppendPost(string name, string contentType, string body)
        {
            string line = DateTime.UtcNow.ToString("o") + "\t" + contentType + "\t"
                + body.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\\n") + "\n";
            lock (Sync)
            {
                string directory = Path.Combine(DataFolder, "posted");
                Directory.CreateDirectory(directory);
                File.AppendAllText(Path.Combine(directory, name + ".log"), line);
            }
        }

        /// <summary>
        /// The portal registered on this server: the other APIs know a signed-in user by its token.
        /// </summary>
        internal Portal Portal { get; set; }
    }
}
