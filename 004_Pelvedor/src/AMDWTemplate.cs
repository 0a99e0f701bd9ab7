/*
 * Extension helpers that append string.Format results to a string list, one only when a condition
 * holds, and run an action on a string only when it is neither null nor empty.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;
using Foundation;

namespace Pelvedor
{
    #region Helper Extensions

    internal static class ListExtenstions
    {
        internal static void Add(this IList<string> log, string msg, params object[] args)
        {
            // This calls the list's own Add(string), which wins over the extension, so it does not
            // recurse.
            log.Add(string.Format(msg, args));
        }

        internal static void AddIf(this IList<string> log, bool condition, string msg, params object[] args)
        {
            if (condition)
                log.Add(string.Format(msg, args));
        }
    }

    internal static class GlobalExtensions
    {
        internal static void IfNotNullEmpty(this string input, Action<string> action)
        {
            if (!string.IsNullOrEmpty(input))
                action(input);
        }
    }

    #endregion

}
