namespace Pelvedor
{
    /// <summary>
    /// Raised when an image view's image changes; hasImage tells whether one is shown now.
    /// </summary>
    delegate void ImageChangedEventHandler(object sender, bool hasImage);
}
