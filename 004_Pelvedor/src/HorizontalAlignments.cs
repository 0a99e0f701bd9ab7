namespace Pelvedor
{
    /// <summary>
    /// The horizontal part of a DWAlignment; All masks it out of a combined value.
    /// </summary>
    static class HorizontalAlignments
    {
        public const DWAlignment Left = DWAlignment.Left;
        public const DWAlignment Center = DWAlignment.HorizontalCenter;
        public const DWAlignment Right = DWAlignment.Right;
        public const DWAlignment Stretch = DWAlignment.HorizontalStretch;
        public const DWAlignment All = Left | Center | Right | Stretch;
    }
}
