using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting.Internals
{
    /// <summary>
    /// Links a symbol name to the statement of its function.
    /// </summary>
    public class FunctionSymbol : Symbol
    {
        private FunctionStatement _statement;

        public FunctionStatement Statement
        {
            set { _statement = value; }
        }
    }
}
