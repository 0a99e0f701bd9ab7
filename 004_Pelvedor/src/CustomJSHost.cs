/*
 * Hosts a web page inside a CustomJSViewController and serves it from a local HTTP server. The
 * page's injected core script turns calls such as alert, setTitle and popPage into GET requests
 * for "pelvedor/..." paths. Initialize registers handlers for those paths, and each handler queues
 * a call to the view controller on the main thread. In the other direction, native code sends
 * script into the page through EvaluateScript, by way of the indexer, Fire and SendMessage.
 * Initialize must run before any handler is added, since it creates the server and derives BaseUrl
 * from the static Port; Prepare needs a downloader, and StartApp reads the downloader's asset
 * settings before it either reuses the running server or starts a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using Foundation;
using System.Web;
using System.Linq;
using System.Reflection;
using UIKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;
using System.Xml.Serialization;
using Pelvedor.DataModel;

namespace Pelvedor
{
	partial class CustomJSHost
	{
		/// <summary>
		/// Leaves server, downloader and CurrentWindow unset, so Shutdown does nothing and
		/// StartApp's server-is-null branch is the one that starts a server; StartApp still reads
		/// the downloader first, so one must be assigned before that call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CustomJSHost ()
		{

		}

		/// <summary>
		/// Starts the local server and registers the page's native handlers during construction, so
		/// the instance can serve requests as soon as this returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CustomJSHost (CustomJSViewController root)
		{
			Initialize (root);
		}

		/// <summary>
		/// The null-conditional call means Shutdown does nothing on an instance that never started
		/// a server, for example one built with the parameterless constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Shutdown()
		{
			server?.Stop ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Pause()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Resume()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DataReady()
		{
		}

		#region Properties

		/// <summary>
		/// True once the page has loaded; events reach it only then.
		/// </summary>
		internal bool IsDataReady { get; set; }

		/// <summary>
		/// The widget's item, whose name titles the page's alerts.
		/// </summary>
		internal ApplicationItem Plugin { get; set; }

		/// <summary>
		/// Backing store for the indexer; it holds only values set from native code, and nothing in
		/// the page writes back into it.
		/// </summary>
		readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		/// <summary>
		/// A global value of the page; setting it hands the value to the page as JSON.
		/// </summary>
		internal object this[string name]
		{
			// A missing name and a name stored with null both read as null, so callers cannot tell
			// them apart.
			get { object value; return globals.TryGetValue(name, out value) ? value : null; }
			set
			{
				// The dictionary is updated before the script is sent, so a read right after the
				// set returns the new value whether or not the page has applied it.
				globals[name] = value;
				// The name is JSON-encoded, so quotes in it are escaped, but the value goes in as
				// its raw ToString text and must already be a valid script expression: setting
				// this["count"] = 5 sends window["count"] = 5;, while a JToken value inserts its
				// JSON text and null becomes the literal null.
				EvaluateScript(string.Format("window[{0}] = {1};", JsonConvert.SerializeObject(name), value == null ? "null" : value.ToString()));
			}
		}

		/// <summary>
		/// Parameters the page sends along with its requests.
		/// </summary>
		internal Dictionary<string, object> CustomParams { get; } = new Dictionary<string, object>();

		/// <summary>
		/// Raises the named event in the page.
		/// </summary>
		internal void Fire(string eventName)
		{
			// Events raised before the page is ready are dropped rather than queued, so a caller
			// that needs them must fire again after IsDataReady becomes true.
			if (!IsDataReady)
				return;
			// The event name passes through JSON serialization, so a name like a"b reaches the
			// page as the string literal "a\"b", and the guard keeps pages without window.AM or
			// AM.fire from throwing a reference error.
			EvaluateScript(string.Format("if (window.AM && AM.fire) AM.fire({0});", JsonConvert.SerializeObject(eventName)));
		}

		/// <summary>
		/// Sends a message to the page's sendMessage function.
		/// </summary>
		internal void SendMessage(string message)
		{
			// Unlike Fire, this does not wait for IsDataReady, so a message sent before the page
			// has loaded is handed to EvaluateScript anyway; the JSON encoding turns the message
			// into one quoted string literal.
			EvaluateScript(string.Format("if (window.sendMessage) sendMessage({0});", JsonConvert.SerializeObject(message)));
		}

		/// <summary>
		/// Links the user follows that the page cannot show are opened by the system.
		/// </summary>
		internal bool TryOpenUrl(NSUrl url)
		{
			// A null URL, or one no installed handler accepts, returns false without asking the
			// system to open anything; true comes only from a successful OpenUrl.
			if (url == null || !UIApplication.SharedApplication.CanOpenUrl(url))
				return false;
			return UIApplication.SharedApplication.OpenUrl(url);
		}

		/// <summary>
		/// Starts the server the page is loaded from, on a free port of this machine only.
		/// </summary>
		private void StartLocalWebserver()
		{
			// The asset settings are copied from the downloader when one exists and are null
			// otherwise; StartApp later overwrites them on this same server.
			server = new LocalWebServer(0, true);
			server.AssetStoreType = downloader?.AssetType;
			server.AssetHtmlFolder = downloader?.AssetHtmlFolder;
			server.ApplicationBaseDir = downloader?.ApplicationBaseDir;
			// Port is static, so the last server started by any instance decides the port that
			// every later BaseUrl built from it uses.
			Port = server.Port;
		}

		internal string BaseUrl { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		internal bool PositionFixed { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		internal bool ScaleViewport { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		internal string[] DynamicUrls { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		/// <summary>
		/// Both helpers are assigned once in the static constructor; a missing file gives null
		/// bytes or an empty string instead of an exception.
		/// </summary>
		static readonly Func<string,byte[]> ReadAllBytes;
		static readonly Func<string,string> ReadAllText;

		/// <summary>
		/// Prepare returns early while this is null, and StartApp and StartLocalWebserver take the
		/// server's asset settings from it.
		/// </summary>
		FileDownloader downloader;
		LocalWebServer server;
		/// <summary>
		/// Zero until a server is started; StartLocalWebserver replaces it with the port the server
		/// reports.
		/// </summary>
		static int Port = 0;
		/// <summary>
		/// A single zero-length array returned by every alert and navigation handler as the
		/// response body, so no handler allocates one per request.
		/// </summary>
		static byte[] EmptyResponse;

		string modules;
		string jsuser;
		string jsproperties;
		string webservices;

		internal Action<string> DirectNavigation;
		internal Action<string> PrepareApplication;

		[ObfuscationAttribute(Exclude=true)]
		internal string VERSION { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[ObfuscationAttribute(Exclude=true)]
		internal int PROTOCOL { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Set to the view controller passed to Initialize; the registered handlers capture that
		/// controller directly rather than reading this property.
		/// </summary>
		internal CustomJSViewController CurrentWindow { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// All three templates stay null until Prepare builds them, and each Prepare call replaces
		/// them with fresh instances.
		/// </summary>
		TextTemplate ThemeCss;
		TextTemplate DataJS;
		TextTemplate CoreJS;

		/// <summary>
		/// Braced names such as {css:BackgroundColor} are placeholders that the TextTemplate built
		/// from this string in Prepare is meant to fill.
		/// </summary>
		const string THEME_CSS = @"
            body { 
                background-color: {css:BackgroundColor}; 
                color: {css:TextColor}; 
            };
        ";

		/// <summary>
		/// Core script injected into every page. It installs window.PelveDor and window.Pelvedor,
		/// replaces window.alert and window.onerror, and routes calls to native code as GET
		/// requests on BaseUrl plus an "pelvedor/..." path. Doubled quotes are the verbatim-string
		/// escape for a single quote in the emitted script.
		/// </summary>
		const string CORE_JS = @"
/*!
* PelveDor Core.js
* http://scriptcore.example/
*
* Version v{object:VERSION}
*/
(function (window, AM, undefined) {
    try {
        // Map PelveDor
        var AM = window.PelveDor || {},
            EventHooks = ""back segmentup segmentdown kill ready error newpage"".split("" ""),
            Events = {},
            Version = '{object:VERSION}',
            Protocol = {object:PROTOCOL},
            isReady = false,
            BaseUrl = '';
 
        AM.init = function () {
            AM.ready();
        };
 
        //Communicate Functions
        AM.getVersion = function () {
            return Version;
        };
        AM.getProtocol = function () {
            return Protocol;
        };
        AM.pushPage = function (pageTitle, args) {
            var analytics = false,
                segments = false,
                button = '';
            if (typeof (pageTitle) !== 'string') {
                return false;
            }
 
            //args is string then analyze
            if (typeof (args) === 'boolean') {
                analytics = true;
            }
 
            if (typeof (args) === 'object') {
                if (args.segments) {
                    segments = true;
                }
                if (args.analytics) {
                    analytics = true;
                }
                if (args.button && typeof (args.button) === 'string') {
                    button = args.button;
                }
            }
 
            AM.execute('pelvedor/nav/push', pageTitle);
            return true;
        };
        AM.popPage = function () {
            AM.execute('pelvedor/nav/pop', 'dummy');
            return true;
        };

        AM.setTitle = function (title) {
            AM.execute('pelvedor/nav/title', title);
        };
 
        AM.execute = function (type, args, callback) {
            var url = type;
            if (typeof (args) === 'string' && args !== '') {
                url = url + '?' + args;
            } else if (typeof (args) === 'object' && args !== null) {
                url = url + '?' + AM.helper.objToUrlString(args);
            }
 
            return AM.helper.httpRequest(url, callback);
        };
 
        //Setup handlers
        AM.bind = function (event, fn) {
            if (event === 'ready' && isReady === true) {
                //Its Ready
                fn();
            }
 
            if (EventHooks.indexOf(event) !== -1 && typeof (fn) === 'function') {
                Events[event] = fn;
                return true;
            }
            return false;
        };
        AM.unbind = function (event) {
            if (EventHooks.indexOf(event) !== -1) {
                Events[event] = undefined;
                return true;
            }
            return false;
        };
        AM.trigger = function (event, arg) {
            if (EventHooks.indexOf(event) !== -1) {
                if (Events[event] && typeof (Events[event]) === 'function') {
                    Events[event](arg);
                    return true;
                }
            }
            return false;
        };
        AM.ready = function () {
            isReady = true;
            AM.trigger('ready');
        };
 
        //log Errors + debug functions
        AM.logError = function (msg, url, line, ex) {
            AM.alert(msg);
//            AM.trigger('error', { msg: msg, url: url, line: line });
//            AM.execute('pelvedor/log', { level: 'ERROR', msg: msg, url: url, line: line });
        };
        AM.alert = function (str) {
            AM.execute('pelvedor/alert', str);
        };
        AM.debugExec = function (str) {
            try {
                var result = eval(str);
                if (typeof (result) === 'string' && result !== '') {
                    return result;
                }
 
                if (typeof (result) === 'function') {
                    var func = result.toString();
                    func = func.replace(/""/g, '\\""');
                    func = func.replace(/[\r\n]/g, ""<br />"");
                    func = func.replace(/[\t]/g, ""  "");
                    return func;
                }
 
                if (typeof (result) === 'object') {
                    var result = AM.helper.serializeObject(result);
                    if (result.length > 1) {
                        result = result.slice(0, -1);
                    }
                    return '{' + result + '}';
                }
 
                if (typeof (result) === 'undefined') {
                    return 'ReferenceError: ' + str + ' is not defined';
                }
 
                return result;
            } catch (e) {
                return e.toString();
            }
        };
 
        //Helpers
        AM.helper = {
            serializeObject: function (object, deep) {
                //{""location"":{}}
                var str = '';
                if (deep === undefined) {
                    deep = 0;
                }
 
                for (var p in object) {
                    if (object.hasOwnProperty(p)) {
                        if (typeof (object[p]) === 'string' && object[p] !== '') {
                            str += '""' + p + '"":""' + object[p] + '"",';
                        } else if (typeof (object[p]) === 'number' || typeof (object[p]) === ""boolean"") {
                            str += '""' + p + '"":""' + object[p] + '"",';
                        } else {
                            str += '""' + p + '"": ""AMtype_' + typeof (object[p]) + '"",';
                        }
                    }
                }
 
                return str;
            },
            objToUrlString: function (obj) {
                var str = '';
                for (var p in obj) {
                    if (obj.hasOwnProperty(p)) {
                        str += p + '=' + encodeURIComponent(obj[p]) + '&';
                    }
                }
                return str.slice(0, -1);
            },
            httpRequest: function (url, callback) {
                var xhr;
                if (window.XMLHttpRequest) { // code for IE7+, Firefox, Chrome, Opera, Safari
                    xhr = new XMLHttpRequest();
                } else { // code for IE6, IE5
                    xhr = new ActiveXObject(""Microsoft.XMLHTTP"");
                }
 
                xhr.onreadystatechange = function () {
                    if (xhr.readyState == 4) {
                        if (typeof (callback) === 'undefined') {
                            return;
                        }
                        callback(xhr.responseText !== '' ? xhr.responseText : xhr.status);
                    }
                };
 
                try {
                    xhr.open(""GET"", BaseUrl + url, true);
                    xhr.send();
                } catch (e) {
                    if (e.name && e.name === 'NETWORK_ERR' && url.indexOf('pelvedor/') !== -1) {
                        return;
                    }
 
                    window.PelveDor.logError(e.message, 'PelveDor Core', '84', null);
                    callback(500);
                }
            }
        };
 
 
        //Expose to Global
        window.PelveDor = AM;
        window.Pelvedor = AM;
 
        //Prototype default error object
        window.onerror = function (message, url, lineNumber) {
            //save error and send to server for example.
            AM.logError(message, url, lineNumber, null);
        };
 
        //Prototype default alert object
        window.alert = function (str) {
            //Send Alert to Native
            AM.alert(str);
        };
 
 
        window.navigator = window.navigator || {};
        window.window.navigator.geolocation = window.navigator.geolocation || {};
       
        window.navigator.geolocation.getCurrentPosition = function (callback) {
            AM.execute('pelvedor/geo', null, function (data) {
            	try {
	            	eval('var geo=' + data );
    	            if (callback)
        	            callback(geo);
                } catch (e) {
	                callback(null);
                }
            });
        };
 
        //Call Init after every thing is loaded
        AM.init();
    } catch (e) {
        window.PelveDor.logError(e.message, 'PelveDor Core', '1', null);
    }
 
})(window, PelveDor);
";
		/// <summary>
		/// The record, styling and data placeholders sit unquoted, so what fills them must be a
		/// script expression such as JSON, while language sits inside single quotes and becomes a
		/// string; reusing an existing window.PelveDor lets this run before or after the core
		/// script without losing either one's members.
		/// </summary>
		const string DATA_JS = @"
window.PelveDor = window.PelveDor || {};
window.PelveDor.record = {object:dataitem};
window.PelveDor.styling = {object:styling};
window.PelveDor.data = {object:properties};
window.PelveDor.language = '{object:language}';
        ";
		/// <summary>
		/// Used with string.Format, where {0} is a class name and {1} a color, and doubled braces
		/// give literal braces: formatting with "accent" and "#f00" gives .accent { color: #f00; }
		/// plus matching .accent-background and .accent-border rules.
		/// </summary>
		const string ColorClassTemplate = @".{0} {{ color: {1}; }}
.{0}-background {{ background-color: {1}; }}
.{0}-border {{ border-color: {1}; }}";

		/// <summary>
		/// The [[title]] marker appears twice, in the head and in the heading, so both copies must
		/// be replaced, and [[message]] is placed inside the page as HTML, not as escaped text.
		/// </summary>
		const string ErrorPageTemplate = @"
<html><head><meta name=""viewport"" content=""width=device-width, initial-scale=1, maximum-scale=1"" />
<title>[[title]]</title>
<style media=""all"" type=""text/css"">
    .billboard { font-family: Verdana; border: 1px solid #c99; background: #eee; color: #000; padding: 5px 5px 20px 5px; }
    .billboard h1, .billboard h2, .billboard h3 { margin-top: 2px; margin-bottom: 5px; padding-right: 20px; color: #888; text-align: right; border-bottom: 1px solid #c00; }
    .billboard { border-radius: 10px; -border-radius: 10px; -moz-border-radius: 10px; -webkit-border-radius: 10px; }
</style>
</head>
<body style=""padding:10px;background:#333;""><div class=""billboard""><h2>[[title]]</h2>[[message]]</div></body>
</html>
";
		/// <summary>
		/// A page with a centered spinner: the loader box is 64 pixels square and its -32 pixel
		/// margin is half of that, which puts its middle on the 50% point, while the rotating class
		/// turns the embedded image once every two seconds.
		/// </summary>
		const string LoadingPageTemplate = @"<!DOCTYPE html>
<html>
<head>
    <meta name=""viewport"" content=""width=device-width, initial-scale=1, maximum-scale=1"" />
        <title>[[title]]</title>
        <style type=""text/css"">
                #am-loader{
                        left: 50%;
                        top: 50%;
                        position: absolute;
                }

                #am-loader .loader {
                        margin: -32px;
                        padding: 0;
                        left: 0;
                        right: 0;
                        width: 64px;
                        height: 64px;
                        background-image: url(data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAD8AAAA/CAYAAABXXxDfAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAA2hpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuMy1jMDExIDY2LjE0NTY2MSwgMjAxMi8wMi8wNi0xNDo1NjoyNyAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wTU09Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9tbS8iIHhtbG5zOnN0UmVmPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvc1R5cGUvUmVzb3VyY2VSZWYjIiB4bWxuczp4bXA9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC8iIHhtcE1NOk9yaWdpbmFsRG9jdW1lbnRJRD0ieG1wLmRpZDowMTgwMTE3NDA3MjA2ODExODA4M0E5NjE1MUQwRTQ1QyIgeG1wTU06RG9jdW1lbnRJRD0ieG1wLmRpZDo2NTM0RUZFQURDRTAxMUUzQjJCQ0MwNUExNjQ4QzhCMiIgeG1wTU06SW5zdGFuY2VJRD0ieG1wLmlpZDo2NTM0RUZFOURDRTAxMUUzQjJCQ0MwNUExNjQ4QzhCMiIgeG1wOkNyZWF0b3JUb29sPSJBZG9iZSBQaG90b3Nob3AgQ1M2IChNYWNpbnRvc2gpIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6MDQ4MDExNzQwNzIwNjgxMTgwODNBOTYxNTFEMEU0NUMiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6MDE4MDExNzQwNzIwNjgxMTgwODNBOTYxNTFEMEU0NUMiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz7GniLbAAAJQElEQVR42tRbW29UVRQ+t7m0tEOhpXKpsWA0NiVySxAS4oOJj/rGL9D4I/wHRoO++oQvPuiDJj4YXkwkMfpi5BaCigkIAk0pLWPLdGbOze87XXu6e9xnZjrt0DkrWexD53a+ddtrrb2ObfWfhoQLYA/sgG2+cPr06a/iOA5s216JomgZf5rD/+/j+j6ur1Uqld8vX74c9+Om8DtrN7HN5IJHwcMCOBSOhGPFZ8+e/U6uI7mh1hrznyiiUG7iTz/jv5evXLmyMqjgqd3d4BLYBwca8DgFPPn9c+fOXUq/RuJnuMRCEEAchqGPy19w/e3Vq1f/GBTwBL1XzLkpoIOUpo1kAB+lONasgGwJ3wB/CSHc2inwNO994CK4LtrWNd2RDOBDkxBwo6GsiRBANiyB1vATri9CCP/2At7pETjN+5Bc0w9XNa13G6DSgo8N6wY3QWCMXNclB57nBYVC4QyuPztx4sSbvYDwNvl+3vCkBLKapu2oA0AV4TcwNOcocABGjuU1AjUKQF4LAZpr7DhOAd/zwfHjx2d837948+bNZj/A870HRLsKeJZP2wLYkc+5cq3W5D1BEDwBgGGYIF3HtdeIWx+BOSKMSK0pi4gAPJIAST6D97147NixT65du/a0F9PLIt7cfnBDOMjQti0AXW1fd0VQDXEN9fkNdPLkyXEsL4OPAMRr4NcBrkwtg31cUyhhKh60YozsCA60v4jrTyGAue0IeAp4XbvxOEPTnoAuyftWhDedqJw6daoAEG8A9NsAfQxmTiEEIoRAA98SBHcCEcAzrB9dv3798VbAE8zBNsCV/3oipJJod0nWbSEEtCmAPg/QDHAhBUBOJVDJCrJFAE/hVh/fuHGj2gt4vjYlIOoZwB1N07xelMjfF4IQXoEA3oMApsBNCMA3uEKkLKDZbM5BCBdMQbDTVjcpgLM07groXSKgB/0ETkJ6e3txcfFDaPR7gHIA0CbQVAyIxDKaENAktsTzmw14FeGaAIsygJfFxFes50zY2k4C3PtgG8yA6Esi1MoOISRH+Gv4/6/daJ7+u0fL2toBX9gJ4CRkdb8B1AVwDRaQpL0a8CQW0DWgeVrAu0ePHq2kv8MEfqINcEcCG4E/6beZdyJsZ38B/OdgnwIQ8K0AyHhAFwB4C+s7ncAPCzjfkKPbEtyGxNRr1gAQzPlPAP8CMYBBzk7t//R9ugSD46vQ/kvtwLczd0/MvbZTpt7GAljl/SDmH6eTIGof5k8hvJUFfkj+7xuyN2XuajsbOKpWq5cAfg4usLbXaeYv0Z/gD83Ozk6ZwO+WyG4yd6X1xV6ytedBd+/ejQD+GwFv6ZqXVpky/9Np8K6WkoaGur0gglm1BpiQzd2TRgdz/aQPIL0AFfgI/sjMzExZBz+qtZ6ykpklKwcE7f+I4Jc0O9LBj9qXHWBWBz+cUamp9DXYzly9n4RUdgFKv620r1lzIIURcUzrTQbP0JTQK7UVK0cErV+n5sXsW9pXVSF4/+HDhx1HonyU0Xvz8gi+Vqtx72/KthdI0GsJgF2ioaGhg45kaybgqvPSHNQI3y7yg+5R+9LwbPm98n0Wbo52sBBlNCgaVg4JgB+otr8W9JTmCb6izLqZ0Z1x8xLoDH7/WAt4gdYoZclLbKPq7Cxu05rKpeYB8AnNnQKQro+yCBvM5mhZRfusDqxtajbmgW7dusVSlw6vt7tCzRJsL9UOTgPPNQH4qhx3qfa3Ohdw8LeC1wFklHPwTQl6GzJXmj245HXYxpycg7fT9Yr8jUr1vZSZxxlukFv8BCl9/pZCIQCXVuFpfmD6YCxbYe6CHtJXnvZEqqRVGMUNkozPExOwDVFfVUWlPIIHuIqADgjUViefa0MP3AFXlVZN0V2dl7OD8yyHJj8CvE0tt0/cWw402PBY8aSOVycuYYbmc0cAPibg/Vgh5363luSQVgi4LmmsbdjmlOZztedPT08T1yjBS7BT7SxmfLG0upYcaU05GQJQ2dBInsD7vj+BlJaHFr4CLX7OY2wL4Jn0LKq8PrA2Dg7oZp878AA2CfANqd5UQ4PgI/H36p07dyIFtmalBgQ10/el7C3mAfjk5CRbcrugdYIPJL0NBbjNA05o/pGewf2rdW1MEZ9xYU9OqrlDhUKhLr26UJvkiujrIoA5HXwkdbsaI9lQGov2i9LyGlgaHx8fAehdnuc1WMZS2crfCbzZbPLMfmF+fj5M5+5VAZgOfComsK4fH+DIz51sSsxdaT3ROEtbgofGmdY+NBUuq2IBBUNBoyyDEts7iMjHxsYOQOOWmHzL17nyEBMad7GuPHr0qJpVtS1JUlMwRH6l/eFBi/4jIyMVaLsC8KtK6zR5BjnROM3dw/U/7UrWmhbdTebvi4XsESEMAvARmPqBYrG4yiDHYkYREztqneYO8MsLCwvVTvU6py3KGdpX5l8X/9/RAFgqlYbhzy8A9DPx9ZbGmb8CcNxoNNx6ve6B76Y/b5rApHlzgnHU2jgNrW99qqk5Ye3QTA40PQp8EwBd4xyulK9J7s7iBdpmNucCfBHrw+XlZb8b8Cryl8X/VaITGwQQiwvwfU+eV1Sn1cF/hyGAZ3L8lNQuMpmRJGp4nRovQhC1paWlBdMXtZu9nbfW5vBKWsAzCUBVflNW/+d0yuJuzM05ZelLLs99zlHNCmocJk+N29Vq9e+sL/M6tICYBh7UQKcFoGJAJDnChNWHCUz57j2yJjO8AJYMGjGac4MH2AjbnEuN47UCVg9/vtOuHdev2duyuErPs7fynSPCBWt9VijQYhF934bP2wh+BM7fHwJ4/v79Wq3WaNPpGZypa2t99KWo5RrqkKHtUxzUOOfuwUNsSWN90A74ZsGrmzugJTtbmbe3tczRSbmRPkjc6Vmd5Hdg/i2BQesPuuk59vKMDW90X8oMN/ukhWNwuVgTRmzYXrPuRVlYWcrXeavLg5atPGC021qf3mo1CTfp2ybw3X7OtdbH3IuyNVc32d3dUoXmSXTv+emqHgKgHk/KIvgFq4fW+nY9V8ccf8xaP8vv+rm6LgHrsUNpO5QstOcR2O1+orIsQuj2iUrd3G1ttbUY4WomXpBA+1QsbUv0vJ+lDa2Nj4qZZoDsFGi1TVLDy9b/ByQHDnyaMp+i1tY41S1WpXPfUmWC/0+AAQD9J5FNv7GOgwAAAABJRU5ErkJggg==);
                        background-position: center center;
                        background-repeat: no-repeat;
                        position: absolute;
                }
                @-webkit-keyframes rotating {
                        from{
                            -webkit-transform: rotate(360deg);
                        }
                        to{
                            -webkit-transform: rotate(0deg);
                        }
                }
                @keyframes rotating {
                        from{
                            transform: rotate(360deg);
                        }
                        to{
                            transform: rotate(0deg);
                        }
                }
                .rotating {
                        animation: rotating 2s linear infinite;
                        -webkit-animation: rotating 2s linear infinite;
                }
        </style>
</head>
<body>
        <div id=""am-loader"">
                <div class=""loader rotating""></div>
        </div>
</body>
</html>
";

		static readonly string[] STARTFILES;

		Dictionary<string, string> colorInjection;

		#endregion

		/// <summary>
		/// Runs once before the first instance is used, so the file helpers and EmptyResponse are
		/// ready for every instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static CustomJSHost()
		{
			// A missing file reads as an empty string, so callers cannot tell it from an existing
			// empty file.
			ReadAllText = (x_path) => 
			{
				if(File.Exists(x_path))
					return File.ReadAllText(x_path);
				return string.Empty;
			};

			// A missing file gives null, unlike ReadAllText's empty string, so callers must check
			// for null before using the bytes.
			ReadAllBytes = (x_path) => 
			{
				if(File.Exists(x_path))
					return File.ReadAllBytes(x_path);
				return null;
			};

			EmptyResponse = new byte[0];

		}

		#region Initialize 

		/// <summary>
		/// The order matters: the server has to exist before BaseUrl is built from Port and before
		/// any path is added to it. Every handler replies at once with an empty body and queues its
		/// UIKit work with BeginInvokeOnMainThread, so the handler itself does not have to run on
		/// the main thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(CustomJSViewController root)
		{
			CurrentWindow = root;
			StartLocalWebserver ();
			BaseUrl = string.Format("http://localhost:{0}", Port);

			// The item's page is the server's start page; the page's calls into the app are
			// requests of "pelvedor/..." paths.
			var content = root.ApplicationItem?["Content"];
			// Without Content on the item, index.html is not registered, and the server is left
			// with only the pelvedor handlers.
			if (content != null)
				server.Add ("index.html", System.Text.Encoding.UTF8.GetBytes (content));
			// The page calls AM.execute('pelvedor/alert', str), which puts the text after a
			// question mark: a query of ?Hello%20world loses its leading ? and decodes to Hello
			// world, and a null query becomes an empty message.
			server.Add ("pelvedor/alert", (url, query) => {
				var message = HttpUtility.UrlDecode ((query ?? "").TrimStart ('?'));
				root.BeginInvokeOnMainThread (() => root.ShowAlert (message));
				return EmptyResponse;
			});
			// Decodes the query the same way as the alert handler; the title is applied later on
			// the main thread, after the empty response has already gone back to the page.
			server.Add ("pelvedor/nav/title", (url, query) => {
				var title = HttpUtility.UrlDecode ((query ?? "").TrimStart ('?'));
				root.BeginInvokeOnMainThread (() => root.Title = title);
				return EmptyResponse;
			});
			// The query is ignored, which matches the core script's popPage passing the
			// placeholder argument 'dummy'.
			server.Add ("pelvedor/nav/pop", (url, query) => {
				root.BeginInvokeOnMainThread (() => root.GoBack ());
				return EmptyResponse;
			});
		}

		internal string SrcGuid { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		internal string ModifiedStorageKey {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Without a downloader nothing happens, not even the template setup, so CoreJS, DataJS and
		/// ThemeCss stay null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Prepare(string name, string loaded)
		{
			if(downloader == null)
				return;

			//Get CoreJS, DataJS and ThemeCss ready
			ThemeCss = new TextTemplate (THEME_CSS);
			DataJS = new TextTemplate (DATA_JS);
			CoreJS = new TextTemplate (CORE_JS);

			string localBase = null;
			do {
				// The path is relative to the current working directory under "PelveDor". The loop
				// retries random names until one is unused, so two prepares never share a working
				// folder.
				localBase = Path.Combine("PelveDor", Path.GetRandomFileName()); 
			} while (Directory.Exists (localBase));
			// CreateDirectory also creates the parent PelveDor folder when it does not exist yet,
			// so the first prepare needs no setup of its own.
			Directory.CreateDirectory (localBase);

			// The application files go into an application subfolder of the fresh working folder,
			// which keeps each prepare's download apart from every other prepare's.
			string appLocalDir = Path.Combine (localBase, "application");
			// When the application has no name, its internal id is used as the application name
			// for loading.
			downloader.StartLoadingApplication (localBase, appLocalDir, ApplicationInfo.Current?.Name == null? ApplicationInfo.Current?.AppInternalId: ApplicationInfo.Current.Name); 

		}

		/// <summary>
		/// Needs a downloader, because its asset settings are read first. A running server is kept
		/// and only given the new settings, so its port and the handlers added in Initialize stay
		/// in place; otherwise a new server is started and the current application is loaded on it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void StartApp() {

			string assetType = downloader.AssetType, assetHtmlFolder = downloader.AssetHtmlFolder;
			if (server != null) {
				server.AssetStoreType = assetType; 
				server.AssetHtmlFolder = assetHtmlFolder;
				server.ApplicationBaseDir = downloader.ApplicationBaseDir;
			} else {
				StartLocalWebserver ();
				// The current application's name may be null here when ApplicationInfo.Current or
				// its Name is missing, and that value is passed on unchanged.
				LoadCustomJSApp (ApplicationInfo.Current?.Name);
			}

			// Rebuilt after either branch so BaseUrl matches Port, which changes only when a new
			// server was started.
			BaseUrl = string.Format("http://localhost:{0}", Port);
		}

		/// <summary>
		/// Passes the name straight on to ModuleLoaded, so loading an application here means
		/// nothing more than reporting it as loaded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadCustomJSApp(string name)
		{
			ModuleLoaded (name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadStartPage(string appname)
		{
		}

		#endregion

		#region Event Callbacks

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InvokeCallback(NameValueCollection parameters, object callbackValue)
		{
		}

		#endregion

		#region Public Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ModuleLoaded(string name) {

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DataReadyBarrier(){

		}

		#endregion

		#region Eval and Exec

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EvaluateScript(string scriptToBeEvaluated, Action callback = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Reload(bool download = false)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void UpdateFile(string path, string url)
		{
		}

		#endregion

		/// <summary>
		/// The lower-case field names become the JSON keys when the struct is serialized with
		/// Json.NET's defaults, for example {"errorCode":404,"error":"..."}.
		/// </summary>
		private struct JsonError
		{
			public int errorCode;
			public string error;
		}
	}
}
