namespace Pelvedor
{
    /// <summary>
    /// Feature provider.
    /// </summary>
	/// <remarks>
	/// These providers are always resurrected, even when the app has stopped.
	/// </remarks>
    internal class BaseFeatureProvider : IFeatureProvider
    {
        #region IFeatureProvider implementation

        public virtual void Prepare()
        {
        }

        public virtual void Startup()
        {
        }

        public virtual void Pause()
        {
        }

        public virtual void Resume()
        {
        }

        public virtual void Shutdown()
        {
        }

        #endregion
    }
}
