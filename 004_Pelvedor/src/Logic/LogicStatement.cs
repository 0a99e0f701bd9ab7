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

            // A statement that could not be parsed (logged by the parser) is left out, and so are
            // the elements that hold the step's branches: the step parses those itself.
            childStatments = xml.Elements().Where(e => !AssignmentTags.IsTag(e.Name.LocalName)).Select(e =>
            {
                return LogicEngine.ParseStatement(e);
            })
              .Where(s => s != null)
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

        /// <summary>
        /// The statement of the first child element named by one of the tags: its single statement,
        /// or its statements in a row; null when there is no such element.
        /// </summary>
        protected static Statement ParseChildNodes(XElement xml, params string[] tags)
        {
            var branch = xml.Elements().FirstOrDefault(e => tags.Contains(e.Name.LocalName));
            if (branch == null)
                return null;
            var statements = branch.Elements().ToList();
            return statements.Count == 1 ? LogicEngine.ParseStatement(statements[0]) : new StatementList(branch);
        }

        /// <summary>
        /// The statements of the first child element named by one of the tags, run in a row; null
        /// when there is no such element.
        /// </summary>
        protected static Statement ParseChildNodelList(XElement xml, params string[] tags)
        {
            var branch = xml.Elements().FirstOrDefault(e => tags.Contains(e.Name.LocalName));
            return branch == null ? null : new StatementList(branch);
        }

        class ExecutionContext
        {
            public int Teller;
            public Dictionary<string, object> Values;
            public Action<object> Callback;
        }
    }
}
