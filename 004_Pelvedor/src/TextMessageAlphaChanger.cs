using System;

namespace Pelvedor
{
    /// <summary>
    /// Turns a message panel's visibility flag from true to false when it runs; the duration is
    /// how long the panel's text stays readable while it fades.
    /// </summary>
    internal class TextMessageAlphaChanger
    {
        internal TimeSpan Duration { get; private set; }

        internal void Run(ref bool message, TimeSpan duration)
        {
            Duration = duration;
            message = false;
        }
    }
}
