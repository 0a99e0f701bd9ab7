using System;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting.Expressions
{
    /// <summary>
    /// A piece of script source: its statements run in the scope it is evaluated in, and the last
    /// one's value is the result. A syntax error is reported as the exception.
    /// </summary>
    public class SourceExpression : Expression
    {
        private readonly string _source;

        public SourceExpression(string source)
        {
            _source = source;
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;

        public override void Evaluate(Scope scope)
        {
            CommonTree tree;
            try
            {
                var lexer = new Compiler.GLexer(new ANTLRStringStream(_source ?? string.Empty));
                var parser = new Compiler.GParser(new CommonTokenStream(lexer));
                tree = parser.compileUnit().Tree;
                var errors = new System.Collections.Generic.List<string>(lexer.Errors);
                errors.AddRange(parser.Errors);
                if (errors.Count > 0)
                    throw new ScriptExecuteException("Syntax error: " + string.Join("; ", errors));
            }
            catch (Exception e)
            {
                EvaluationCompleted?.Invoke(this, new ResultEventArgs(e));
                return;
            }
            if (tree == null)
            {
                EvaluationCompleted?.Invoke(this, new ResultEventArgs(null, scope));
                return;
            }
            var unit = new Compiler.TreeParser(new CommonTreeNodeStream(tree), scope, Console.WriteLine).compileUnit();
            var block = new BlockStatement(() => unit.statements);
            block.ExecutionCompleted += (sender, e) => EvaluationCompleted?.Invoke(this, e.Exception != null ? e : new ResultEventArgs(e.Result, scope));
            block.Execute(scope);
        }
    }
}
