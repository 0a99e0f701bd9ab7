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
    }
}
