using System;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// A workflow step made of a piece of script, named after what it computes (for a parameter
    /// script, the attribute it came from).
    /// </summary>
    internal class AMScriptEngine : Statement
    {
        public AMScriptEngine(string script, string name)
        {
            Script = script;
            Name = name;
            // A script that is an XML document (e.g. the PostParameters of a web service step) is
            // kept as that XML too.
            if (script != null && script.TrimStart().StartsWith("<", StringComparison.Ordinal))
            {
                try
                {
                    _xml = System.Xml.Linq.XElement.Parse(script);
                }
                catch (System.Xml.XmlException)
                {
                    LogicEngine.ParseError("The script {0} is no XML", name);
                }
            }
        }

        public string Script { get; }

        /// <summary>
        /// The script read as XML; null when it is none.
        /// </summary>
        internal readonly System.Xml.Linq.XElement _xml;

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The script is an expression over the application's data; its value is the result.
            callback?.Invoke(LogicValues.Evaluate(Script));
        }
    }
}
