using System;

namespace Pelvedor
{
    /// <summary>
    /// Placement of a child inside its slot: one horizontal and one vertical flag, combined with |.
    /// The low four bits are horizontal, the next four vertical; see HorizontalAlignments and
    /// VerticalAlignments.
    /// </summary>
    [Flags]
    enum DWAlignment
    {
        None = 0,
        Left = 1,
        HorizontalCenter = 2,
        Right = 4,
        HorizontalStretch = 8,
        Top = 16,
        VerticalCenter = 32,
        Bottom = 64,
        VerticalStretch = 128,
    }
}
