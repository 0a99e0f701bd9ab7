// Stand-in of the iOS SDK: the scripts a web view's configuration adds to its pages (kept, never run).
using System.Collections.Generic;
using Foundation;

namespace WebKit
{
	public class WKUserContentController : NSObject
	{
		readonly List<WKUserScript> userScripts = new List<WKUserScript> ();

		public virtual WKUserScript [] UserScripts => userScripts.ToArray ();

		public virtual void AddUserScript (WKUserScript userScript) => userScripts.Add (userScript);
	}
}
