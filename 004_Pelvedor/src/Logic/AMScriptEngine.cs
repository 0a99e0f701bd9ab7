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
            throw new NotImplementedException("Running a workflow script is not written yet.");
        }
    }
}
