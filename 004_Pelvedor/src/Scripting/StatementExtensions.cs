/*
 * Trace calls on statements are compiled in only when ANTLR_TRACE is defined; otherwise the calls
 * and their arguments are dropped.
 */
using Pelvedor.Scripting.Statements;
using System.Diagnostics;

namespace Pelvedor.Scripting
{
    public static class StatementExtensions
    {
        #region Trace
        [Conditional("ANTLR_TRACE")]
        public static void Trace(this Statement stmt, string msg)
        {
        }
        #endregion
    }
}
