using System;

namespace Pelvedor
{
    /// <summary>
    /// The time a pulse timer has run when it fires.
    /// </summary>
    internal class PulseTimerElapsedEventArgs : EventArgs
    {
        public TimeSpan? Elapsed { get; private set; }

        public PulseTimerElapsedEventArgs(TimeSpan elapsed)
        {
            Elapsed = elapsed;
        }
    }
}
