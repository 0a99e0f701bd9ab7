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
    }
}
