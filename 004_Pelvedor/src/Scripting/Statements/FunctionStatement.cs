/*
 * Runs a script function body one statement at a time, each started from the previous one's
 * completion. Execute copies arguments into the body's ParameterStatement entries within a fresh
 * child scope, then ExecuteStatements walks the list and skips those entries. A ReturnException,
 * whether reported through a statement's completion or thrown from Execute, ends the run with its
 * expression's value. Any other error ends the run with that error. Reaching the end completes
 * with the last statement's event args, or with null when only parameter entries remain.
 */
using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
    public class FunctionStatement : Statement
    {
        private readonly List<Statement> _statements;
        public string _name;
        /// <summary>
        /// The field is public so FunctionCallExpression can run the body in the scope the function
        /// was defined in.
        /// </summary>
        public Scope _scope;
        /// <summary>
        /// The arguments are set through Arguments and indexed by statement position in
        /// Execute(Scope).
        /// </summary>
        private List<object> _arguments;

        /// <summary>
        /// Each non-parameter statement is replaced in the caller's own list by a
        /// VariableDeclarationStatement named "v" plus its index, followed by an
        /// ExpressionStatement that reads that name back; the i++ skips the inserted entry. Indices
        /// come from the growing list, so [s, t] becomes [decl v0, read v0, decl v2, read v2].
        /// </summary>
        public FunctionStatement(Scope scope, string name, List<VariableSymbol> symbols, List<Statement> statements)
        {
            _scope=scope;
            _name=name;
            _statements=statements;

            Scope parameterScope=new Scope(scope);

            foreach (VariableSymbol symbol in symbols) {
                parameterScope.AddSymbol(symbol);
            }

            // Evaluate non-parameters

            for (int i=0; i < _statements.Count; i++) {
                Statement statement=_statements[i];

                if (!(statement is ParameterStatement)) {
                    _statements[i]=new VariableDeclarationStatement(parameterScope, "v"+i, statement);
                    _statements.Insert(i+1, new ExpressionStatement(new ParameterExpression("v"+i)));
                    i++;
                }
            }
        }

        /// <summary>
        /// This constructor keeps the statements exactly as given, with no rewriting, and does not
        /// store returnType.
        /// </summary>
        public FunctionStatement(Scope scope, string name, Type returnType, List<VariableSymbol> symbols,
            List<Statement> statements)
        {
            _scope=scope;
            _name=name;
            _statements=statements;

            Scope parameterScope=new Scope(scope);

            foreach (VariableSymbol symbol in symbols) {
                parameterScope.AddSymbol(symbol);
            }
        }

        public string Name {
            get { return _name; }
        }

        public List<object> Arguments {
            set { _arguments=value; }
        }

        public override event EventHandler<ResultEventArgs> ExecutionCompleted;

        public override void Execute(Scope scope)
        {
            Scope newScope=new Scope(scope);

            for (int i=0; i < _statements.Count; i++) {
                Statement statement=_statements[i];

                // Each argument is taken at the statement's own list position, so parameter
                // entries are expected at the head of the list in argument order; an exception
                // while binding is caught, and that parameter is skipped.
                if (statement is ParameterStatement) {
                    try {
                        ParameterStatement parameterStatement=(ParameterStatement)statement;
                        parameterStatement.Value=_arguments[i];
                        parameterStatement.Execute(newScope);
                    }
                    catch (Exception e) {
                    }
                }
            }

            ExecuteStatements(newScope, 0);
        }

        public void Execute(Scope scope, List<object> arguments)
        {
            Scope newScope=new Scope(scope);

            for (int i=0; i < _statements.Count; i++) {
                Statement statement=_statements[i];
                // A ParameterStatement is bound only while an argument exists at its index.
                if (statement is ParameterStatement && arguments.Count > i) {
                    try {
                        ParameterStatement parameterStatement=(ParameterStatement)statement;
                        parameterStatement.Value=arguments[i];
                        parameterStatement.Execute(newScope);
                    }
                    catch (Exception e) {
                    }
                }
                else {
                    // Every path into this branch ends binding. With unequal counts the throw, and
                    // with equal counts the cast of a non-parameter entry, is caught and breaks
                    // the loop, so the body runs with the parameters bound so far.
                    try {
                        if (_statements.Count!=arguments.Count) {
                            throw new ApplicationException(
                                "Mismatch: Number of parameters in function '"+_name+"' does not match the number of given arguments.");
                        }
                        ParameterStatement parameterStatement=(ParameterStatement)statement;
                        parameterStatement.Value=arguments[i];
                        parameterStatement.Execute(newScope);
                    }
                    catch (Exception e) {
                        break;
                    }
                }
            }
            ExecuteStatements(newScope, 0);
        }

        private void ExecuteStatements(Scope scope, int i)
        {
            // Past the end, which is also reached when the trailing entries are parameters, the
            // completion carries null.
            if (i > _statements.Count-1) {
                if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs((object)null));
                return;
            }

            Statement statement=_statements[i];

            if (statement is ParameterStatement) {
                i++;
                ExecuteStatements(scope, i);
                return;
            }

            EventHandler<ResultEventArgs> handler = null;
            // The handler is declared first so it can remove itself after firing, leaving the
            // statement free for the next run.
            handler = delegate(object sender, ResultEventArgs e) {
                statement.ExecutionCompleted -= handler;
                // i is this call's own copy, so advancing it here selects the next statement for
                // the recursive call.
                i++;

                if (e.Exception!=null) {
                    ReturnException re=e.Exception as ReturnException;
                    // A return ends the function: it completes with the returned value.
                    if (re!=null) {
                        // A ReturnStatement reports its value wrapped in a ReturnException, and
                        // the value is read from the wrapped expression's Result; the remaining
                        // statements are skipped.
                        if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(re.Expression==null ? null : re.Expression.Result));
                        return;
                    }
                    else {
                        if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
                        return;
                    }
                }

                e.Exception=null;

                // After the last statement, its own event args become the function's result.
                if (i >= _statements.Count) {
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
                    return;
                }
                else {
                    ExecuteStatements(scope, i);
                }
            };
            statement.ExecutionCompleted += handler;

            // An exception thrown synchronously from Execute, rather than reported, is handled the
            // same way once the handler is removed; a ReturnException without an expression
            // completes with null.
            try {
                statement.Execute(scope);
            }
            catch (Exception e) {
                statement.ExecutionCompleted -= handler;
                ReturnException re=e as ReturnException;
                if (re!=null) {
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(re.Expression==null ? null : re.Expression.Result));
                }
                else {
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(e));
                }
            }
        }

    }
}
