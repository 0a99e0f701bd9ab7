/*
 * Calls a script function or a host method and reports its result through EvaluationCompleted.
 * Evaluate resets the argument list, then LoadArgument evaluates the arguments one after another,
 * each started from the previous one's completion, before Call runs. For a call without fields,
 * Call prefers a FunctionSymbol of the name and runs its statement with the collected arguments.
 * Otherwise the target is a command found in scope, or the value of the first field for an
 * object.Method call, and the matching method is invoked by reflection. Every outcome, errors
 * included, is reported through Complete.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting.Expressions
{
    public class FunctionCallExpression : Expression
    {
        private readonly List<Expression> _arguments;
        private readonly string _name;
        private List<string> _fields;

        /// <summary>
        /// The list is shared across the whole evaluation and replaced at each Evaluate, so an
        /// instance must not be evaluated again before its earlier evaluation has reached Call.
        /// </summary>
        private List<object> args;

        public FunctionCallExpression(string name, List<string> fields, List<Expression> arguments)
        {
            _name=name;
            _fields=fields;
            _arguments=arguments;
        }

        /// <summary>
        /// Evaluates the arguments from index i on, one after the other, then makes the call.
        /// </summary>
        private void LoadArgument(Scope scope, int i)
        {
            // Past the last argument the call is made: for example, at i = 2 with two arguments,
            // or at i = 0 with none.
            if (i >= _arguments.Count) {
                Call(scope);
                return;
            }
            EventHandler<ResultEventArgs> handler=null;
            handler=delegate(object sender, ResultEventArgs e) {
                _arguments[i].EvaluationCompleted-=handler;
                // The first failing argument ends the call, and later arguments are not evaluated.
                if (e.Exception!=null) {
                    Complete(e);
                    return;
                }
                // Results are appended in index order, so args[i] holds the value of
                // _arguments[i].
                args.Add(e.Result);
                LoadArgument(scope, i+1);
            };
            _arguments[i].EvaluationCompleted+=handler;
            _arguments[i].Evaluate(scope);
        }

        /// <summary>
        /// Raises EvaluationCompleted with the called function's result, or with an error
        /// (ErrorCode InternalFunctionNotFound) when nothing of the name can be called.
        /// </summary>
        public override void Evaluate(Scope scope)
        {
            args=new List<object>();
            LoadArgument(scope, 0);
        }

        private void Call(Scope scope)
        {
            object target=null;
            if (_fields!=null && _fields.Count > 0) {
                // object.Method(...): a method of the named value.
                var variable=scope.Lookup(_fields[0]) as VariableSymbol;
                if (variable==null) {
                    NotFound(string.Format("'{0}' is unknown.", _fields[0]));
                    return;
                }
                target=variable.Value;
            }
            else {
                var function=scope.Lookup(_name) as FunctionSymbol;
                if (function!=null) {
                    var statement=function.Create();
                    // The function statement's completion, whether an error or the returned value,
                    // becomes this call's completion.
                    statement.ExecutionCompleted+=delegate(object sender, ResultEventArgs e) {
                        Complete(e);
                    };
                    // The statement's own stored scope is used when it has one, so the body sees
                    // the scope it was defined in rather than the caller's.
                    statement.Execute(statement._scope ?? scope, args);
                    return;
                }
                // FindCommand receives the argument count along with the name.
                target=scope.FindCommand(_name, args.Count);
            }

            var method=target==null ? null : CommandHandler.FindCommandMethod(target.GetType(), _name, args);
            if (method==null) {
                NotFound(string.Format("The function '{0}' is unknown.", _fields!=null && _fields.Count > 0 ? _fields[0]+"."+_name : _name));
                return;
            }

            ResultEventArgs result;
            try {
                var parameters=method.GetParameters();
                var values=new object[parameters.Length];
                for (int i=0; i < parameters.Length; i++)
                    values[i]=i < args.Count ? CommandHandler.ConvertArgument(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
                result=new ResultEventArgs(method.Invoke(target, values));
            }
            catch (TargetInvocationException e) {
                // The reflection wrapper is unwrapped so the script sees the exception the method
                // itself threw.
                result=new ResultEventArgs(e.InnerException ?? e);
            }
            catch (Exception e) {
                result=new ResultEventArgs(e);
            }
            Complete(result);
        }

        private void NotFound(string message)
        {
            // The ErrorCode lets a caller tell a missing function apart from other failures.
            Complete(new ResultEventArgs(new ScriptExecuteException(message)) { ErrorCode=ErrorCode.InternalFunctionNotFound });
        }

        private void Complete(ResultEventArgs e)
        {
            if (EvaluationCompleted!=null) EvaluationCompleted(this, e);
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;
    }
}
