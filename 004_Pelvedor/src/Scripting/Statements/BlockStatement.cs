using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
    /// <summary>
    /// The body of an event: its statements are built anew for each run and run one after the other
    /// in a scope of their own. A return ends the body; an error stops it and is reported.
    /// </summary>
    public class BlockStatement : Statement
    {
        private readonly Func<List<Statement>> _build;

        public BlockStatement(Func<List<Statement>> build)
        {
            _build=build;
        }

        public override event EventHandler<ResultEventArgs> ExecutionCompleted;

        public override void Execute(Scope scope)
        {
            List<Statement> statements;
            try {
                statements=_build();
            }
            catch (Exception e) {
                Complete(new ResultEventArgs(e));
                return;
            }
            Run(new Scope(scope), statements, 0, null);
        }

        /// <summary>
        /// Runs the statements in the scope given, not a child of it: used for a script's top-level
        /// declarations, which the events then see.
        /// </summary>
        public void ExecuteIn(Scope scope)
        {
            Run(scope, _build(), 0, null);
        }

        private void Run(Scope scope, List<Statement> statements, int i, object last)
        {
            if (i >= statements.Count) {
                Complete(new ResultEventArgs(last));
                return;
            }

            Statement statement=statements[i];
            statement.ExecutionCompleted+=delegate(object sender, ResultEventArgs e) {
                if (e.Exception!=null) {
                    ReturnException re=e.Exception as ReturnException;
                    Complete(re!=null ? new ResultEventArgs(re.Expression==null ? null : re.Expression.Result) : e);
                    return;
                }
                Run(scope, statements, i+1, e.Result);
            };

            try {
                statement.Execute(scope);
            }
            catch (ReturnException re) {
                Complete(new ResultEventArgs(re.Expression==null ? null : re.Expression.Result));
            }
            catch (Exception e) {
                Complete(new ResultEventArgs(e));
            }
        }

        private void Complete(ResultEventArgs e)
        {
            if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
        }
    }
}
