/*
 * Runs the script text held in its element's first child under the Script name and passes the
 * script's result to the callback. Without a child element it reports null.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Pelvedor.Logic;
using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class ScriptLogic : LogicStatement
    {
        string scriptValue;
        Statement Script;

        public ScriptLogic(XElement xml)
            : base(xml)
        {
            // A script element with no children leaves Script null, and Execute then runs nothing.
            AMLogger.Assert(xml, AMExceptionType.WorkflowError, AssignmentTags.Script);
            if (xml.Elements().Count() < 1)
            {
                return;
            }
            // Value joins all text inside the first child, nested elements included, and trimming
            // removes surrounding whitespace; later children are ignored.
            scriptValue = xml.Elements().First().Value.Trim();
            Script = new AMScriptEngine(scriptValue, AssignmentTags.Script);
        }


        /// <summary>
        /// Overriding Execute skips the inherited parameter resolution, so namespaced attributes
        /// are parsed but never evaluated for this step.
        /// </summary>
        public override void Execute(Scope scope, Action<object> callback)
        {
            if (Script == null)
            {
                callback?.Invoke(null);
                return;
            }
            Script.Execute(scope, callback);
        }
    }
}
