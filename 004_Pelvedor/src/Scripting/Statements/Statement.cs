using System;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
    /// <summary>
    /// Base of script statements: Execute starts the work, and the result or error is reported
    /// through ExecutionCompleted, possibly before Execute returns.
    /// </summary>
    public abstract class Statement
    {
        public abstract void Execute(Scope scope);

        public abstract event EventHandler<ResultEventArgs> ExecutionCompleted;

    }
}
