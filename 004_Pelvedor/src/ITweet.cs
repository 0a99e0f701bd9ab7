namespace Pelvedor
{
    /// <summary>
    /// A tweet as the Twitter screens read it: its author's labels and icon, its text, id, like
    /// state and entity groups.
    /// </summary>
    interface ITweet
    {
        string UserIcon { get; }

        string UserRealNameLabel { get; }

        string UserNameLabel { get; }

        string TwitterBericht { get; }

        string RefurnishedTwitterBericht { set; }

        string Text { get; }

        long ID { get; }

        long Id { get; }

        bool Favorited { set; }

        bool CanFavorite { get; }

        TwitterEntity Entitie { get; }

        TwitterExtendedEntity ExtendedEntities { get; }

        User user { get; }

        bool favorited { get; set; }

        string created_at { get; }

        string text { get; }

        TwitterExtendedEntity extended_entities { get; }

        string id_str { get; }

        /// <summary>
        /// The tweet as the type the list's scripts see it as.
        /// </summary>
        T AsJavaScript<T>() where T : class;

        string IdString { get; }

        /// <summary>
        /// When the tweet was made, in seconds since 1970.
        /// </summary>
        long createdlong { get; }

        /// <summary>
        /// The tweet's prepared document (its rich preview); null when it has none.
        /// </summary>
        object predoc { get; }

        /// <summary>
        /// The kind of answer the tweet came in (e.g. "tweet").
        /// </summary>
        string ResponseEntityType { get; }

        TwitterEntity entities { get; }

        string UrlsAsString { get; }

        string MediaAsString { get; }
    }
}
