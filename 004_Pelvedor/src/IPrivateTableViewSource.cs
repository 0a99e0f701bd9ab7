using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// A table source that knows where one of its records sits, in sections of its own.
    /// </summary>
    internal interface IPrivateTableViewSource
    {
        /// <summary>
        /// The index path of the record, or null when the source does not hold it.
        /// </summary>
        NSIndexPath GetIndexForItem(object item);
    }
}
