using System.Collections;

namespace Pelvedor
{
    /// <summary>
    /// A screen that shows one item out of a collection, so it can step to the item before or after.
    /// </summary>
    interface IAMNextPrevious
    {
        IList CurrentCollection { get; }

        object CurrentItem { get; }

        /// <summary>
        /// Raised when the items before and after the current one are known.
        /// </summary>
        event System.EventHandler DidFinishFetchingItems;

        /// <summary>
        /// Makes the item the current one and looks up its neighbours.
        /// </summary>
        void Initialize(ApplicationItem item);

        /// <summary>
        /// The item after the current one; null at the end.
        /// </summary>
        ApplicationItem Next { get; }

        /// <summary>
        /// The item before the current one; null at the start.
        /// </summary>
        ApplicationItem Previous { get; }
    }
}
