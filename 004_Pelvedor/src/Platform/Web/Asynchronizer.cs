using System;
using System.Threading.Tasks;

namespace Pelvedor.Platform.Web
{
    /// <summary>
    /// Runs work off the calling thread.
    /// </summary>
    internal static class Asynchronizer
    {
        /// <summary>
        /// Starts the action on a pool thread and returns at once.
        /// </summary>
        internal static Task ExecuteParallel(Action action)
        {
            return Task.Run(action);
        }

        /// <summary>
        /// Runs the function on a pool thread; the task ends with its result.
        /// </summary>
        internal static Task<T> ExecuteThreadIndependent<T>(Func<T> function)
        {
            return Task.Run(function);
        }
    }
}
