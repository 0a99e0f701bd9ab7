using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// A request's data has been received and stored in its Filepath (error null), or it failed.
    /// </summary>
    internal delegate void DataExtractingCompleteEventHandler(object sender, NSError error);
}
