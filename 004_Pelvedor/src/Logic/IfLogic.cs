/*
 * Picks one of two branches by a boolean parameter. The inherited Execute first evaluates every
 * namespaced attribute into parameterValues, keyed by attribute name, and then calls
 * ExecuteWithParameters. That method runs the True branch when "condition" is true and otherwise
 * the False branch, and the chosen branch's result goes to the callback. With no False branch and
 * a false condition, the callback gets null.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// If logic block also known as if else block
    /// </summary>
    internal class IfLogic : LogicStatement
    {
        Statement trueTree;
        Statement falseTree;

        public IfLogic(XElement xml)
            : base(xml)
        {
            // A branch element holding exactly one child becomes that single parsed statement;
            // otherwise its children run in a row as a StatementList.
            trueTree = ParseChildNodes(xml, AssignmentTags.True);
            falseTree = ParseChildNodes(xml, AssignmentTags.False);
        }

        /// <summary>
        /// Executes the if logic block with the name value pairs
        /// </summary>
        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            object conditionSatisfied = null;

            // The "condition" attribute must be present and must evaluate to a bool, or the lookup
            // or the cast throws here.
            if ((Boolean)parameterValues["condition"] == true)
            {
                trueTree.Execute(scope, (result) =>
                {
                    conditionSatisfied = result;
                    callback(conditionSatisfied);
                });
            }
            else
            {
                if (falseTree != null)
                {
                    falseTree.Execute(scope, (result) =>
                    {
                        conditionSatisfied = result;
                        callback(conditionSatisfied);
                    });
                }
                else
                {
                    callback(conditionSatisfied);
                }
            }
        }
    }
}
