namespace Pelvedor
{
    /// <summary>
    /// A controller that knows the app's version, as a mail's footer names it.
    /// </summary>
    interface IVersionInfo
    {
        string AppVersion { get; }

        string AppVersionSuffix { get; }
    }
}
