namespace Pelvedor
{
    /// <summary>
    /// The vertical part of a DWAlignment; All masks it out of a combined value.
    /// </summary>
    static class VerticalAlignments
    {
        public const DWAlignment Top = DWAlignment.Top;
        public const DWAlignment Center = DWAlignment.VerticalCenter;
        public const DWAlignment Bottom = DWAlignment.Bottom;
        public const DWAlignment Stretch = DWAlignment.VerticalStretch;
        public const DWAlignment All = Top | Center | Bottom | Stretch;
    }
}
