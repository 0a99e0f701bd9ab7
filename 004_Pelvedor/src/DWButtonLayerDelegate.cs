using CoreAnimation;
using CoreGraphics;

namespace Pelvedor
{
    /// <summary>
    /// Base of the layer delegates that draw the non-default DWButton types; a subclass is named
    /// after its type (see DWButtonTypeExtensions.FullName) and draws in DrawLayer.
    /// </summary>
    internal class DWButtonLayerDelegate : CALayerDelegate
    {
        public override void DrawLayer(CALayer layer, CGContext context)
        {
        }
    }
}
