/*
 * Runs an HttpListener on localhost that answers from in-memory registrations: file bytes, handler
 * functions keyed by path or extension, and command-handler libraries. Initialize creates the
 * registries and starts listening, so Add and Clear need it to have run first; the manual flag
 * leaves that to a later Restart or Initialize. Each HandleRequest call re-arms BeginGetContext
 * before handling its own request. Long POSTs and /otask/ PUTs go asynchronously to the command
 * handler; other requests try libraries, files, handlers, an OPTIONS reply and finally 404, in
 * that order.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Pelvedor
{
	class LocalWebServer
	{
		public HttpListener listener;
		int port;
		string ip;
		IWebCommandHandler commandHandler;
		const int MAXTRIES = 100;
		/// <summary>
		/// Keyed by the request path without its leading '/'; handler keys may also be an extension
		/// such as '.js'.
		/// </summary>
		Dictionary<string, byte[]> files;
		Dictionary<string, Func<string, string, byte[]>> handlers;
		List<IWebCommandHandler> libraries;
		Dictionary<string, string[]> mimetypes;
		int maxTries = MAXTRIES;
		bool useDynamicPort = false;
		string rootFolder;

		public string RootFolder { set { rootFolder = value; } }

		/// <summary>
		/// Where the served application lives: what its assets are stored as, the folder of its
		/// html and its base folder.
		/// </summary>
		internal string AssetStoreType { get; set; }
		internal string AssetHtmlFolder { get; set; }
		internal string ApplicationBaseDir { get; set; }
		public IWebCommandHandler CommandHandler { get { return commandHandler; } }
		public int Port { get { return port; } }
		public bool IsRunning { get { return listener.IsListening; } }

		public LocalWebServer (int port, bool useDynamicPort = false, int maxTries = MAXTRIES, bool manual = false)
		{
			// With a dynamic port the port argument is ignored and StartListener picks one from
			// its range.
			if (!useDynamicPort)
				this.port = port;

			this.useDynamicPort = useDynamicPort;
			this.maxTries = maxTries;

			if (!manual)
				Initialize ();
		}
		public LocalWebServer (int port, IWebCommandHandler commandHandler, bool useDynamicPort = false)
		{
			this.port = port;
			// Set before Initialize so the handler is placed first in libraries.
			this.commandHandler = commandHandler;
			this.useDynamicPort = useDynamicPort;
			Initialize ();
		}

		public void Restart()
		{
			Stop ();
			// files is null only if Initialize never ran, as with the manual flag; otherwise
			// registrations are kept and only a new listener starts.
			if (files == null)
				Initialize ();
			else
				StartListener ();
		}

		public void Stop()
		{
			if (listener == null)
				return;

			listener.Close ();
		}

		public void Add (string filename, byte[] filedata)
		{
			files [filename] = filedata;
		}

		public void Add (string filename, Func<string, string, byte[]> handler)
		{
			handlers [filename] = handler;
		}

		public void Add (string[] endpoints, Func<string, string, byte[]> handler)
		{
			foreach (var endpoint in endpoints)
				handlers [endpoint] = handler;
		}

		public void Add (IWebCommandHandler handler)
		{
			libraries.Add (handler);
		}

		public void Clear ()
		{
			files.Clear ();
			handlers.Clear ();
			libraries.Clear ();
			// Re-added so the command handler survives a Clear.
			if (commandHandler != null)
				libraries.Add (commandHandler);
		}
	
		public void HandleRequest (IAsyncResult result)
		{
			// When the listener is missing or not listening, this logs the method names on the
			// current stack and returns without answering the request; frames whose method cannot
			// be read are skipped.
			if (listener == null || listener.IsListening == false) {
			    //lets log a strack trace
				string stackTrace = "STACKTRACE BEGIN\r\n";
				var st = new System.Diagnostics.StackTrace(true);
				var frames = st.GetFrames();
				
				foreach(var frame in frames)
				{
					System.Reflection.MethodBase frameMethod;
					try
					{
						frameMethod = frame.GetMethod();
						stackTrace += frameMethod.DeclaringType.Name +"."+ frameMethod.Name+"()\r\n";
					}
					catch(Exception)
					{
						
					}	
				}
					
				stackTrace += "STACKTRACE END\r\n";
				Pelvedor.Debug.Log(stackTrace);
				return;
			}


			HttpListenerContext context;
			try {
				// On failure the listener is closed and the accept loop is not re-armed, so
				// nothing more is served until Restart.
				context = listener.EndGetContext (result);
			} catch (Exception e) {
				// throwing exceptions in here was causing upredictable event loop behavior
				Console.WriteLine ("Problem getting Context. Canceled Event loop on local web server" + e.Message);
				// this is probably because the listener (whether bad port or closing, or??)
				listener.Close ();
				return;
			}

			// Re-arming first lets the next request be accepted while this one is still being
			// handled.
			listener.BeginGetContext (HandleRequest, listener);

			var path = context.Request.Url.AbsolutePath;
			var queryString = context.Request.Url.Query;
			var method = context.Request.HttpMethod;

			// && binds tighter than ||: this matches a POST whose path is longer than six
			// characters, such as '/table/x', or a PUT under '/otask/'; a POST to '/abc' falls
			// through to the library chain.
			if(method == "POST" && path.Length >6 || (path.StartsWith("/otask/")&& method == "PUT")){
				//get our body
				if(context.Request.ContentLength64==0){

					// The 401 appears only in the JSON body; the HTTP status keeps its default.
					var bytes = Encoding.UTF8.GetBytes("{\"Status\":401,\"Data\":{\"Message\":\"no content\"},\"Success\":false}");


					context.Response.OutputStream.Write(bytes,0,bytes.Length);
					context.Response.OutputStream.Close ();
					return;
				}

				StreamReader sr = new StreamReader(context.Request.InputStream);

				var body = sr.ReadToEnd();

				// Url.Query keeps its '?', so '?a=1' with body 'b=2' becomes '?a=1&b=2', while a
				// body alone has no '?'.
				if(queryString == "")
					queryString = body;
				else
					queryString += ("&"+body);

				if(commandHandler == null){
					context.Response.StatusCode = 404;
					context.Response.OutputStream.Close ();
					return;
				}

				// This gets the full path with its leading '/', unlike the library loop below, and
				// the response is written from the callback.
				commandHandler.InvokeCommand(path,queryString, Ret=>{

					// Under these three prefixes a fixed OK body is sent and Ret is not written.
					if(path.StartsWith("/table/")||path.StartsWith("/otask/")||path.StartsWith("/sql/"))
					{
						if(method=="POST"||method=="PUT"){
							var bytes = Encoding.UTF8.GetBytes("{\"Status\":200,\"Data\":{\"Message\":\"OK\"},\"Success\":true}");

							context.Response.OutputStream.Write(bytes,0,bytes.Length);
							context.Response.OutputStream.Close ();
							return;
						}
					}
					if(Ret!=null){
						context.Response.OutputStream.Write (Ret, 0, Ret.Length);
					}
					context.Response.OutputStream.Close ();
				});
				return;
			}

			string url = path.Substring (1); //url without the begining /
				
			//loop through the libraries and see if one of them handles it
			foreach (var library in libraries) {
				// Libraries are asked synchronously, with no callback, in registration order; the
				// first non-null reply is sent.
				var ret = library.InvokeCommand (url, queryString,null);
				if (ret != null) {
					context.Response.OutputStream.Write (ret, 0, ret.Length);
					context.Response.OutputStream.Close ();
					return;
				}
			}

			//o dear the library didn't handle it

			//do we have a file to return
			var file = files.Where (a => a.Key.Split ('?') [0] == url.Split ('?') [0]).Select (a => a.Value).FirstOrDefault ();
			if (file != null) {
				// Other extensions are sent without a Content-Type header.
				if (url.EndsWith (".js")) {
					context.Response.AddHeader ("Content-Type", "application/x-javascript");
				} else if (url.EndsWith (".css")) {
					context.Response.AddHeader ("Content-Type", "text/css");
				} else if (url.EndsWith (".jpg")||url.EndsWith (".jpeg")) {
					context.Response.AddHeader ("Content-Type", "image/jpeg");
				} else if (url.EndsWith (".png")) {
					context.Response.AddHeader ("Content-Type", "image/png");
				}
				context.Response.OutputStream.Write (file, 0, file.Length);
				context.Response.OutputStream.Close ();
				return;
			}

			//is there a handler
			var handlerlist = handlers.Where (a => a.Key.Split ('?') [0] == url.Split ('?') [0]).Select (a => a.Value).ToList ();
			var extension = Path.GetExtension (url.Split ('?') [0]);
			// Length above two leaves out an empty extension, a lone '.', and one-letter ones such
			// as '.c'.
			if (extension.Length > 2 && extension.StartsWith ("."))
				handlerlist.AddRange (handlers.Where (a => a.Key.Split ('?') [0] == extension).Select (a => a.Value));
			var rawHandlerWithSlash = handlerlist.FirstOrDefault ();
			if (rawHandlerWithSlash != null) {
				var ret = rawHandlerWithSlash (url, queryString);
				if (ret != null) {
					if(!string.IsNullOrWhiteSpace(extension))
					{
					    // For '.js' this finds 'application/javascript'; an extension not listed
					    // adds no header.
					    var mimetype = mimetypes.FirstOrDefault(a=>a.Value.Contains(extension));
						if(mimetype.Value!=null)
							context.Response.AddHeader ("Content-Type", mimetype.Key);
					}
					context.Response.OutputStream.Write (ret, 0, ret.Length);
					context.Response.OutputStream.Close ();
					return;
				}
			}

			if (context.Request.HttpMethod == "OPTIONS") {
				// The preflight reply allows only this server's own localhost origin.
				context.Response.AddHeader ("Access-Control-Allow-Origin", string.Format ("http://localhost:{0}", port));
				//only really need this for local browsing but it doesn't hurt anyrhing
				context.Response.AddHeader ("Access-Control-Allow-Headers", "GData-Version,Origin,Content-Type,Accept,Slug,Authorization");
				//only really need this for local browsing but it doesn't hurt anyrhing
				context.Response.AddHeader ("Access-Control-Allow-Methods", "POST, GET, PUT");
				context.Response.Close ();
				return;
			}

			//if none of the above, return not found
			context.Response.StatusCode = 404;
			context.Response.OutputStream.Close ();

			return;
		}

		public void Initialize ()
		{
			// Each call replaces every registry, dropping earlier registrations.
			files = new Dictionary<string, byte[]>();
			handlers = new Dictionary<string, Func<string, string, byte[]>>();
			libraries = new List<IWebCommandHandler>();
			mimetypes = new Dictionary<string, string[]>();

			if (commandHandler != null)
				libraries.Add (commandHandler);

			mimetypes ["text/css"] = new string[] {
				".css"
			};
			mimetypes ["application/javascript"] = new string[] {
				".js", ".json"
			};
			mimetypes ["image/png"] = new string[] {
				".png"
			};
			mimetypes ["image/jpeg"] = new string[] {
				".jpg",".jpeg"
			};

			StartListener ();
		}

		void StartListener ()
		{
			listener = new HttpListener ();
			int tries = 0;
			bool retry;
			do {
				retry = false;
				tries++;

				try {
					if(useDynamicPort)
					{
						// Scans 256 ports, 0x4446 to 0x4545, skipping any that throws a socket or
						// listener error; setting port to the end value stops the scan after the
						// first success.
						for(int port = 0x4446;port<0x4546;port++) //Some random Pelvedor Port range 0x4446 -> 0x4546
						{
							try
							{
								listener.Prefixes.Clear ();
								// Each port is registered for both http and https.
								for (var i = 0; i < 2; i++) {
									var prefix = string.Format ("http{0}://localhost:{1}/", i > 0 ? "s" : "", port);
									listener.Prefixes.Add (prefix);
								}
								listener.Start ();
								this.port = port;
								port = 0x4546;
							}
							catch(SocketException e)
							{
								Console.WriteLine(e.Message);
							}
							catch(HttpListenerException e)
							{
								Console.WriteLine(e.Message);
							}
						}
					}
					else
					{
						Console.WriteLine("listening using port "+port.ToString());
						listener.Prefixes.Clear ();
						for (var i = 0; i < 2; i++) {
							var prefix = string.Format ("http{0}://localhost:{1}/", i > 0 ? "s" : "", port);
							listener.Prefixes.Add (prefix);
						}
						listener.Start ();
					}
				} catch {
					// For a fixed port, a failed start moves to the next port number, e.g. 8080 to
					// 8081, for at most maxTries attempts in total.
					if(tries<maxTries)
					{
						this.port++;
						retry = true;
					}
				}
			} while (retry);

			listener.BeginGetContext (HandleRequest, listener);
		}
	}
}
