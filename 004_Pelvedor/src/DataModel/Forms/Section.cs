namespace Pelvedor.DataModel.Forms
{
    /// <summary>
    /// A section of a form; DefaultSectionWidth is the width in points of a grouped section on the
    /// phone screen, 10 points in from either side of 320.
    /// </summary>
    static class Section
    {
        internal const float DefaultSectionWidth = 300;
    }
}
