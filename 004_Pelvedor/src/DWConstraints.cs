using System;

namespace Pelvedor
{
    /// <summary>
    /// How a view is pinned inside a container that is no template layout: its distance from the
    /// container's left, top and right edge (it spans the width between them).
    /// </summary>
    class DWConstraints
    {
        public nfloat Left { get; set; }
        public nfloat Top { get; set; }
        public nfloat Right { get; set; }

        public DWConstraints()
        {
        }

        /// <summary>
        /// Pinned at the margins.
        /// </summary>
        public DWConstraints(DWPadding margin)
        {
            if (margin == null)
                return;
            Left = margin.Left;
            Top = margin.Top;
            Right = margin.Right;
        }
    }
}
