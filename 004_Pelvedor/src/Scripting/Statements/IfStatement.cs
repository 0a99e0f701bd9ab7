/*
 * Runs one of two statement lists depending on a condition. Execute evaluates the condition in a
 * new child scope and converts the result with Convert.ToBoolean. It then walks the chosen list in
 * that scope one statement at a time, each started from the previous one's completion. An error
 * stops the branch and is raised on unchanged, and so is a ReturnException from a return inside a
 * branch, so the enclosing function runner handles it.
 */
using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
    public class IfStatement : Statement
    {
        private readonly Expression _expression;
        private readonly List<Statement> _falseStatements;
        private readonly List<Statement> _trueStatements;
        /// <summary>
        /// This field is not set anywhere in this class, so the completions that pass it carry a
        /// null result.
        /// </summary>
        private object evaluation;

        public IfStatement(Expression expression, List<Statement> trueStatements, List<Statement> falseStatements)
        {
            _expression=expression;
            // The true statements are copied into a new list, and the caller's list is left as it
            // is. Each non-parameter statement becomes a VariableDeclarationStatement in a fresh
            // empty Scope, named "v" plus its index in the original list, followed by an
            // ExpressionStatement that reads it: [s, t] becomes [decl v0, read v0, decl v1, read
            // v1].
            _trueStatements=new List<Statement>();

            // Evaluate non-parameters

            for (int i=0; i < trueStatements.Count; i++) {
                Statement statement=trueStatements[i];

                if (!(statement is ParameterStatement)) {
                    _trueStatements.Add(new VariableDeclarationStatement(new Scope(), "v"+i, statement));
                    _trueStatements.Add(new ExpressionStatement(new ParameterExpression("v"+i)));
                }
                else {
                    _trueStatements.Add(statement);
                }
            }

            // The false list is rewritten in place instead, using indices of the growing list, so
            // [s, t] becomes [decl v0, read v0, decl v2, read v2]; a null false list stays null.
            if (falseStatements!=null) {
                for (int i=0; i < falseStatements.Count; i++) {
                    Statement statement=falseStatements[i];

                    if (!(statement is ParameterStatement)) {
                        falseStatements[i]=new VariableDeclarationStatement(new Scope(), "v"+i, statement);
                        falseStatements.Insert(i+1, new ExpressionStatement(new ParameterExpression("v"+i)));
                        i++;
                    }
                }
            }

            _falseStatements=falseStatements;
        }

        public override event EventHandler<ResultEventArgs> ExecutionCompleted;

        public override void Execute(Scope scope)
        {
            Scope newScope=new Scope(scope);

            EventHandler<ResultEventArgs> handler=null;
            handler=delegate(object sender, ResultEventArgs e) {
                _expression.EvaluationCompleted-=handler;
                if (e.Exception!=null) {
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
                    return;
                }
                // Convert.ToBoolean accepts bools, numbers (nonzero is true) and "true"/"false"
                // strings; null gives false.
                bool result=Convert.ToBoolean(e.Result);

                if (result) {
                    ExecuteStatements(newScope, _trueStatements, 0);
                }
                else {
                    if (_falseStatements!=null) {
                        ExecuteStatements(newScope, _falseStatements, 0);
                    }
                    // Without a false branch, completion is raised with the current evaluation value.
                    else if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(evaluation));
                }
            };
            // The handler is subscribed before Evaluate because the condition may complete
            // synchronously inside it.
            _expression.EvaluationCompleted+=handler;

            try {
                _expression.Evaluate(newScope);
            }
            catch (Exception e) {
                _expression.EvaluationCompleted-=handler;
                if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(e));
            }
        }

        private void ExecuteStatements(Scope scope, List<Statement> statements, int i)
        {
            // An empty branch completes at once.
            if (i > statements.Count-1) {
                if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(evaluation));
                return;
            }

            Statement statement=statements[i];

            // Parameter entries are skipped.
            if (statement is ParameterStatement) {
                i++;
                ExecuteStatements(scope, statements, i);
                return;
            }

            EventHandler<ResultEventArgs> handler=null;
            handler=delegate(object sender, ResultEventArgs e) {
                statement.ExecutionCompleted-=handler;
                i++;

                // An error, or a return, ends the branch and is passed on to the enclosing runner, so
                // a return ends the function the if stands in.
                if (e.Exception!=null) {
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
                    return;
                }

                e.Exception=null;

                // After the last statement, its event args, carrying its result, become the if
                // statement's completion.
                if (i >= statements.Count) {
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
                    return;
                }
                else {
                    ExecuteStatements(scope, statements, i);
                }
            };
            statement.ExecutionCompleted+=handler;

            try {
                // A synchronous throw from the statement is reported as this statement's error
                // once the handler is removed.
                statement.Execute(scope);
            }
            catch (Exception e) {
                    statement.ExecutionCompleted-=handler;
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(e));
            }
        }

    }
}
