using System;

namespace Pelvedor.Services
{
    /// <summary>
    /// How far the audio service's current item has loaded (flags, as the movie player's load state).
    /// </summary>
    [Flags]
    internal enum LoadState
    {
        Unknown = 0,
        Playable = 1 << 0,
        Playthroughok = 1 << 1,
        Stalled = 1 << 2,
    }
}
