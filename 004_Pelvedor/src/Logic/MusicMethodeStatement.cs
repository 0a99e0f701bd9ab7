/*
 * Runs a native action with resolved parameter values, like the plain method step: each
 * constructor name must be resolved, values go in name order, then the Then branch runs or null is
 * reported. Here the callback is invoked without a null check.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class MusicMethodeStatement : LogicStatement
    {
        string[] parameters;
        Action<object[]> execute;

        Statement childStatement;

        public MusicMethodeStatement(XElement xml, Action<object[]> execute, params string[] parameters) : base(xml)
        {
            this.parameters = parameters;
            this.execute = execute;

            childStatement = ParseChildNodelList(xml, "Then");
        }


        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            foreach(var p in this.parameters)
            {
                if (!parameterValues.ContainsKey(p))
                {
                    throw new Exception("Parameter " + p + " does not exist in Method");
                }
            }

            var pars = (from p in parameters select parameterValues[p]).ToArray();
            execute(pars);

            if (childStatement != null)
                childStatement.Execute(scope, callback);
            else
                callback(null);
        }
    }
}
