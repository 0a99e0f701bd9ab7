namespace Pelvedor.Services
{
    /// <summary>
    /// Whether the audio service plays, is paused or stopped.
    /// </summary>
    internal enum PlaybackState
    {
        Stopped,
        Playing,
        Paused,
    }
}
