using System.Drawing;

namespace Pelvedor
{
    /// <summary>
    /// A view that lays out children: fill sizes are taken from MaxClientSize while a measure is
    /// forced, otherwise from MaxSize.
    /// </summary>
    interface IDWLayoutHost
    {
        bool ForceMeasure { get; }
        AMSize MaxClientSize { get; }
        AMSize MaxSize { get; }
    }
}
