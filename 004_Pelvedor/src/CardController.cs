using System;

namespace Pelvedor
{
    /// <summary>
    /// Shows one application item, as the settings screen opens a chosen row.
    /// </summary>
    internal class CardController : WidgetBase
    {
        /// <summary>
        /// The item shown.
        /// </summary>
        internal ApplicationItem Widget
        {
            get { return ApplicationItem; }
            set { ApplicationItem = value; }
        }
    }
}
