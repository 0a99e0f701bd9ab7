/*
 * Runs its child statements one after another, each started from the previous one's callback, and
 * reports the last one's result; an empty list reports null. The children come from the base
 * constructor, without branch elements or statements that could not be parsed.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class StatementList : LogicStatement
    {
        public StatementList(XElement xml)
            : base(xml)
        {
        }


        void ExecutionCallBack(Scope scope, ExecutionContext context)
        {
            if (context.Teller >= childStatments.Count)
            {
                context.Callback?.Invoke(context.Result);
                return;
            }

            var logicStatement = childStatments[context.Teller];

            context.Teller += 1;

            logicStatement.Execute(scope, (r) =>
            {
                context.Result = r;
                ExecutionCallBack(scope, context);
            });
        }


        /// <summary>
        /// Overriding Execute skips the inherited parameter resolution: attributes are not
        /// evaluated, and only the children run.
        /// </summary>
        public override void Execute(Scope scope, Action<object> callback)
        {
            ExecutionCallBack(scope, new ExecutionContext()
            {
                Callback = callback
            });
        }


        /// <summary>
        /// Fresh per Execute, so two runs of the same list never share their position or last
        /// result.
        /// </summary>
        class ExecutionContext
        {
            public int Teller;
            public object Result;
            public Action<object> Callback;
        }
    }
}
