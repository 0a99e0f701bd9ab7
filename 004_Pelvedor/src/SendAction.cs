namespace Pelvedor
{
    /// <summary>
    /// The actions the effect service is told about.
    /// </summary>
    internal enum SendAction
    {
        DidEnterBackground,
    }
}
