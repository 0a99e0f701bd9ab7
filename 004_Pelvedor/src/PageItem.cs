using System;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// A page of an application: a top-level item whose children are shown on one screen, in the
    /// app's structure or presented modally.
    /// </summary>
    internal class PageItem : ApplicationItem
    {
        public PageType PageType { get; set; }

        /// <summary>
        /// The view last built for this page.
        /// </summary>
        internal UIView View { get; set; }
    }
}
