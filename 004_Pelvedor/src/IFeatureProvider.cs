namespace Pelvedor
{
    /// <summary>
    /// A feature of the app that follows the app's life cycle: prepared and started when the app
    /// starts, paused and resumed with it, shut down when it stops.
    /// </summary>
    interface IFeatureProvider
    {
        void Prepare();

        void Startup();

        void Pause();

        void Resume();

        void Shutdown();
    }
}
