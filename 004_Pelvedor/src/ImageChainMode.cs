namespace Pelvedor
{
    /// <summary>
    /// Which link of an image chain is set: a low-resolution stand-in, the full image, or a
    /// single image with no chain.
    /// </summary>
    enum ImageChainMode
    {
        Single,
        Low,
        High,
    }
}
