using System;

namespace Pelvedor
{
    /// <summary>
    /// The boot loader's log: one console line per start-up step.
    /// </summary>
    internal class BootLog
    {
        internal void Log(string format, params object[] args)
        {
            Console.WriteLine("[Boot] " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
        }
    }
}
