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
        }

        public string Script { get; }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The script is an expression over the application's data; its value is the result.
            callback?.Invoke(LogicValues.Evaluate(Script));
        }
    }
}
