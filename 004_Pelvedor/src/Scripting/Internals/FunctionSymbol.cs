using System;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting.Internals
{
    /// <summary>
    /// Links a symbol name to the statement of its function.
    /// </summary>
    public class FunctionSymbol : Symbol
    {
        private FunctionStatement _statement;

        public FunctionSymbol(string name)
            : base(name)
        {
        }

        public FunctionStatement Statement
        {
            set { _statement = value; }
        }

        /// <summary>
        /// Makes the function's statement anew for a call, so calls (and calls within calls) do not
        /// share their state; without it the one statement set is used.
        /// </summary>
        public Func<FunctionStatement> Build { get; set; }

        public FunctionStatement Create()
        {
            return Build != null ? Build() : _statement;
        }
    }
}
