using System;
using System.Xml.Linq;
using System.Collections.Generic;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class WhileLogic : LogicStatement
    {
        [Obsolete("Kept alive for 'Armada' backwards compatibility")]
        private Statement tree;

        private Statement @true;
        private Statement done;

        public WhileLogic(XElement xml)
            : base(xml)
        {
            @true = ParseChildNodelList(xml, AssignmentTags.True, AssignmentTags.Loop, AssignmentTags.Repeat, AssignmentTags.Success);
            done = ParseChildNodelList(xml, AssignmentTags.Done);
        }


        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            object callResult = null;

            if ((Boolean)parameterValues["condition"] == true)
            {
                // Each pass re-resolves every parameter, so "condition" is evaluated again before
                // the next iteration. The loop recurses through callbacks and never returns to a
                // plain loop.
                @true.Execute(scope, (r) =>
                {
                    callResult = r;
                    this.ExecuteParameterResolvement(scope, callback);
                });
            }
            else
            {
                // The loop body's result is dropped. Only the done branch's result, or null,
                // reaches the caller.
                if (done != null)
                {
                    done.Execute(scope, (r) =>
                    {
                        callResult = r;
                        callback(callResult);
                    });
                }
                else
                {
                    callback(callResult);
                }
            }
        }
    }
}
