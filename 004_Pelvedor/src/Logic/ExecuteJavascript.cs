using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using UIKit;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Runs a piece of JavaScript.
    /// </summary>
    internal class ExecuteJavascript : Statement
    {
        readonly string script;

        public ExecuteJavascript(string script)
        {
            this.script = script;
        }

        static UIWebView FindWebView(UIView view)
        {
            var webView = view as UIWebView;
            if (webView != null)
                return webView;
            foreach (var subview in view.Subviews)
            {
                webView = FindWebView(subview);
                if (webView != null)
                    return webView;
            }
            return null;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The script runs in the first web view of the screen on top.
            var top = ApplicationContext.Navigation?.TopViewController;
            var webView = top != null && top.IsViewLoaded ? FindWebView(top.View) : null;
            if (webView == null)
            {
                LogicEngine.ScriptError("ExecuteJavaScript: there is no web view on the screen");
                callback?.Invoke(null);
                return;
            }
            callback?.Invoke(webView.EvaluateJavascript(script));
        }
    }
}
