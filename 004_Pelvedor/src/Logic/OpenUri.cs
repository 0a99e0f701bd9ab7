using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Foundation;
using UIKit;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Opens the URI, then runs the nested statements.
    /// </summary>
    internal class OpenUri : Statement
    {
        readonly string uri;
        readonly bool talking;
        readonly IEnumerable<Statement> statements;

        public OpenUri(string uri, bool talking, IEnumerable<Statement> statements)
        {
            this.uri = uri;
            this.talking = talking;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            var url = NSUrl.FromString(uri);
            if (url == null)
            {
                LogicEngine.ScriptError("OpenUri: {0} is no URI", uri);
            }
            else if (!UIApplication.SharedApplication.OpenUrl(url))
            {
                LogicEngine.ScriptError("OpenUri: no app opens {0}", uri);
            }
            ExecuteAll(statements, scope, callback);
        }
    }
}
