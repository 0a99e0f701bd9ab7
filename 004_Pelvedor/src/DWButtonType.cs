namespace Pelvedor
{
    /// <summary>
    /// The look of a DWButton: Default leaves the button as UIKit draws it, Glow styles it as a
    /// glowing button.
    /// </summary>
    internal enum DWButtonType
    {
        Default,
        Glow
    }

    internal static class DWButtonTypeExtensions
    {
        /// <summary>
        /// The full name of the layer delegate class that draws a button of this type, e.g.
        /// "Pelvedor.DWButtonGlowLayerDelegate" for Glow.
        /// </summary>
        internal static string FullName(this DWButtonType type)
        {
            return typeof(DWButtonType).Namespace + ".DWButton" + type + "LayerDelegate";
        }
    }
}
