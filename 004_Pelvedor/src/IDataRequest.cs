namespace Pelvedor
{
    /// <summary>
    /// A download that a data source started; Filepath is where the received data was stored.
    /// </summary>
    internal interface IDataRequest
    {
        string Filepath { get; }

        /// <summary>
        /// What the request asks for beside its address (e.g. "searchText" for a search).
        /// </summary>
        System.Collections.Generic.IDictionary<string, string> Constraints { get; }

        /// <summary>
        /// Raised when the data has been stored in Filepath (error null) or could not be.
        /// </summary>
        event DataExtractingCompleteEventHandler DataExtractingCompletedEvent;

        /// <summary>
        /// Fetches the data (again).
        /// </summary>
        void Refresh();

        /// <summary>
        /// The network request that fetches the data, null when there is none yet.
        /// </summary>
        NetworkRequest OriginalNetworkRequest { get; }
    }
}
