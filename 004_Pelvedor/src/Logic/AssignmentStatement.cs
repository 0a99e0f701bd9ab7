/*
 * Runs script text, set through the write-only Value property, as one step: each Execute builds a
 * new script engine from the current text and passes the engine's result unchanged to the caller's
 * callback.
 */
using System;
using System.Xml.Linq;

using Pelvedor.Logic;
using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class AssignmentStatement : Statement
    {
        string value;
        Scripting.Statements.AssignmentStatement script;

        public AssignmentStatement(XElement xml)
            : base(xml)
        {
        }


        /// <summary>
        /// Runs the statement's Value as script and reports its result.
        /// </summary>
        public override void Execute(Scope scope, Action<object> callback)
        {
            // The engine is built on every run rather than once, so a Value set after construction
            // is what the next Execute runs.
            var v = new AMScriptEngine(value, null);

            v.Execute(scope, (result) =>
            {
                callback(result);
            });
        }


        public string Value
        {
            set { this.value = value; }
        }
    }
}
