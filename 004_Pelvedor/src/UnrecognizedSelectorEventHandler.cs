namespace Pelvedor
{
    /// <summary>
    /// Raised when a screen gets a message it has no method for, with the selector's name.
    /// </summary>
    delegate void UnrecognizedSelectorEventHandler(object sender, string selector);
}
