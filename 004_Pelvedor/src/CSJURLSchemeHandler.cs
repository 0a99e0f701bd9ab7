using Foundation;
using WebKit;

namespace Pelvedor
{
    /// <summary>
    /// Serves the "am" and "amr" URL schemes of a custom JavaScript widget's web view for the
    /// screen that owns it.
    /// </summary>
    internal class CSJURLSchemeHandler : NSObject, IWKUrlSchemeHandler
    {
        internal CSJURLSchemeHandler(CustomJSViewController owner)
        {
            Owner = owner;
        }

        internal CustomJSViewController Owner { get; private set; }
    }
}
