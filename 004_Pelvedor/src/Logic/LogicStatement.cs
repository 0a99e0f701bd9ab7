using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Attributes in the workflow namespace become parameter scripts, named after the attribute's
    /// local name. Child elements become child statements.
    /// </summary>
    internal abstract class LogicStatement : Statement, ICanUnwireEvents
    {
        protected List<Statement> parameterStatements;
        protected List<Statement> childStatments;
        
        public LogicStatement() {
        }


        public LogicStatement(XElement xml)
            : base(xml)
        {
            parameterStatements = xml.Attributes()
                .Where(a => a.Name.Namespace == Xml.Namespace)
                .Select(a =>
                {
                    return (Statement)new AMScriptEngine(a.Value, a.Name.LocalName);
                })
                                     .ToList();

            childStatments = xml.Elements().Select(e =>
            {
                return LogicEngine.ParseStatement(e);
            })
              .ToList();
        }


        /// <summary>
        /// Runs parameter scripts one after another, each starting inside the previous one's
        /// callback. Only after the last has reported do the gathered values reach
        /// ExecuteWithParameters.
        /// </summary>
        void ExecutionParameterResolvmentInteral(Scope scope, ExecutionContext context)
        {
            if (context.Teller >= parameterStatements.Count)
            {
                ExecuteWithParameters(scope, context.Callback, context.Values);
                return;
            }

            var p = parameterStatements[context.Teller];
            // Advance before executing so that a synchronous callback re-entering this method
            // picks up the next parameter.
            context.Teller += 1;

            p.Execute(scope, (result) =>
            {
                // If two parameters share a name, the later value replaces the earlier one.
                if (context.Values.ContainsKey(p.Name))
                {
                    context.Values[p.Name] = result;
                }
                else
                {
                    context.Values.Add(p.Name, result);
                }

                ExecutionParameterResolvmentInteral(scope, context);
            });
        }


        /// <summary>
        /// A fresh context is made on each call, so a loop that resolves again re-evaluates every
        /// parameter.
        /// </summary>
        protected void ExecuteParameterResolvement(Scope scope, Action<object> callback)
        {
            ExecutionParameterResolvmentInteral(scope, new ExecutionContext
            {
                Values = new Dictionary<string, object>(),
                Callback = callback,
            });
        }


        public override void Execute(Scope scope, Action<object> callback)
        {
            ExecuteParameterResolvement(scope, callback);
        }

        public virtual void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
        }

        public virtual void DoUnwireEvents()
        {
        }

        class ExecutionContext
        {
            public int Teller;
            public Dictionary<string, object> Values;
            public Action<object> Callback;
        }
    }
}
