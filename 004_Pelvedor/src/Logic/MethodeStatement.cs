/*
 * Wraps a native action as a step. After the inherited parameter resolution, every name given to
 * the constructor must be among the resolved attributes. Their values are passed to the action,
 * and then the optional Then branch runs; without a Then branch, null is reported.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class MethodeStatement : LogicStatement
    {
        string[] parameters;
        Action<object[]> execute;

        Statement childStatement;

        public MethodeStatement(XElement xml, Action<object[]> execute, params string[] parameters)
            : base(xml)
        {
            this.parameters = parameters;
            this.execute = execute;

            childStatement = ParseChildNodelList(xml, "Then");
        }


        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            foreach (var p in parameters)
            {
                // Every name is checked before the action runs, so a missing attribute throws and
                // the action is never called with a partial set.
                if (!parameterValues.ContainsKey(p))
                {
                    throw new Exception("Parameter " + p + " does not exist in Method");
                }
            }

            // Values follow the constructor's name order, not attribute order; e.g. names
            // ("x","y") give [value of x, value of y].
            var pars = (from p in parameters
                        select parameterValues[p]).ToArray();
            execute(pars);

            if (childStatement != null)
                childStatement.Execute(scope, callback);
            else
                callback?.Invoke(null);
        }
    }
}
