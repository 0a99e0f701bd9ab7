namespace Pelvedor
{
    /// <summary>
    /// A source of tweets (a search or one or more user timelines) that reports when an update
    /// ends.
    /// </summary>
    internal interface ITwitterDataSource
    {
        event DidUpdateEventHandler OnUpdateCompleted;

        event DidUpdateFailedEventHandler OnUpdateFailed;

        bool CanRefresh { get; }

        void Update(bool forceUpdate = false);

        /// <summary>
        /// Loads the tweets anew.
        /// </summary>
        void RefreshData();
    }
}
