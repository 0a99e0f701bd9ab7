/*
 * Models one tweet as read through a data contract. Set-only properties tagged with data-member
 * names fill private fields, and read-only properties and the explicit ITweet members expose them
 * for display. Many getters check whether a retweeted status is attached; if one is, they read the
 * author, media or extended entities from it instead of from the tweet itself. Several values are
 * derived on each read rather than stored, such as the round-trip creation time, the Unix-seconds
 * timestamp built from it, the permalink and the link and media counts.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Foundation;
    using UIKit;
    using ObjCRuntime;

    [Serializable]
    [DataContract]
    [Preserve(AllMembers = true)]
    class Tweet : ITweet
    {
        /// <summary>
        /// Each field below is filled by one set-only property during deserialization, and the
        /// getters further down derive their values from these.
        /// </summary>
        string rst1;
        long retweetCountValue;
        string rstr2;
        TweetEntities entitiesValue;
        TweetExtendedEntities extendedentitiesValue;
        Place placeValue;
        bool favoriteBool;
        User _user;
        string dateString;
        bool retweetBool;
        string rstr3;
        long idValue;
        string _text;
        RetweetedStatus retweetStatus;
        /// <summary>
        /// Written only through refurnishedText, which ITweet.RefurnishedTwitterBericht forwards
        /// to, and kept out of the data contract.
        /// </summary>
        string refurnishedTwitterBericht;

        /// <summary>
        /// Preserve keeps this constructor, like the other members, from being removed by the
        /// Xamarin linker, so reflection-based serialization can still find it.
        /// </summary>
        [Preserve]
        public Tweet() { }

        /// <summary>
        /// The name in each DataMember, not the property name, is the key the serializer matches.
        /// </summary>
        [DataMember(Name = "in_reply_to_user_is_str")]
        [Preserve]
        public string InReplyToUserIDAsString
        {
            set
            {
                rst1 = value;
            }
        }

        [DataMember(Name = "retweet_count")]
        [Preserve]
        public long RetweetCount
        {
            set
            {
                retweetCountValue = value;
            }
        }

        [DataMember(Name = "in_reply_to_screen_name")]
        [Preserve]
        public string InReplyToScreenName
        {
            set
            {
                rstr2 = value;
            }
        }

        /// <summary>
        /// Stores into entitiesValue. ITweet.Entitie returns that field raw, while entities returns
        /// an empty TweetEntities in place of null.
        /// </summary>
        [DataMember(Name = "entities")]
        [Preserve]
        public TweetEntities Entitie
        {
            set
            {
                entitiesValue = value;
            }
        }

        /// <summary>
        /// Holds the tweet's own media. For a retweet, Photos, Videos and extended_entities read
        /// the retweeted status's media instead.
        /// </summary>
        [DataMember(Name = "extended_entities")]
        [Preserve]
        public TweetExtendedEntities ExtendedEntities
        {
            set
            {
                extendedentitiesValue = value;
            }
        }

        [DataMember(Name = "place")]
        [Preserve]
        public Place Place
        {
            set
            {
                placeValue = value;
            }
        }

        /// <summary>
        /// Shares favoriteBool with ITweet.Favorited and favorited, so a write through any of the
        /// three is seen by the others.
        /// </summary>
        [DataMember(Name = "favorited")]
        [Preserve]
        public bool Favorite
        {
            set
            {
                favoriteBool = value;
            }
        }

        [DataMember(Name = "user")]
        [Preserve]
        public User User
        {
            set
            {
                _user = value;
            }
        }

        /// <summary>
        /// Stored verbatim. created_at converts it to round-trip form, and createdlong turns that
        /// into seconds since 1970.
        /// </summary>
        [DataMember(Name = "created_at")]
        [Preserve]
        public string Date
        {
            set
            {
                dateString = value;
            }
        }

        [DataMember(Name = "retweeted")]
        [Preserve]
        public bool Retweeted
        {
            set
            {
                retweetBool = value;
            }
        }

        [DataMember(Name = "in_reply_to_status_id_str")]
        [Preserve]
        public string InReplyToStatusIDAsString
        {
            set
            {
                rstr3 = value;
            }
        }


        [DataMember(Name = "id")]
        [Preserve]
        public long ID
        {
            set
            {
                idValue = value;
            }
        }

        [DataMember(Name = "text")]
        [Preserve]
        public string Text
        {
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Any non-null value makes IsRetweet true. That switches OriginalUser, Photos, Videos and
        /// extended_entities to this status and makes the RetweetedBy properties return _user's
        /// values.
        /// </summary>
        [DataMember(Name = "retweeted_status")]
        [Preserve]
        public RetweetedStatus retweeted_status
        {
            set
            {
                retweetStatus = value;
            }
        }

        /// <summary>
        /// IgnoreDataMember keeps this out of serialization, and it is the only path into
        /// refurnishedTwitterBericht.
        /// </summary>
        [IgnoreDataMember]
        public string refurnishedText
        {
            set
            {
                refurnishedTwitterBericht = value;
            }
        }

        #region iTweet Member

        string ITweet.UserIcon
        {
            get
            {
                // This and the other user-based members dereference _user, so they throw if no
                // user member was deserialized.
                return _user.profile_image_url_https;
            }
        }

        string ITweet.UserRealNameLabel
        {
            get
            {
                return _user.name;
            }
        }

        string ITweet.UserNameLabel
        {
            get
            {
                // Prefixes the screen name with an at sign, so screen_name abc gives @abc.
                return "@" + _user.screen_name;
            }
        }

        string ITweet.TwitterBericht
        {
            get
            {
                return _text;
            }
        }

        string ITweet.RefurnishedTwitterBericht
        {
            set
            {
                // Goes through the class property rather than the field, so both write paths end
                // in refurnishedTwitterBericht.
                refurnishedText = value;
            }
        }

        string ITweet.Text
        {
            get
            {
                return _text;
            }
        }

        long ITweet.ID
        {
            get
            {
                return idValue;
            }
        }

        bool ITweet.Favorited
        {
            set
            {
                favoriteBool = value;
            }
        }

        bool ITweet.CanFavorite
        {
            get
            {
                // False when the tweet's user has the same mid as Persistent.MembershipID, and
                // true for any other user.
                return _user.mid != Persistent.MembershipID;
            }
        }

        #endregion
        public string PermaLink
        {
            get
            {
                // Built from _user, which for a retweet is the retweeter, and the numeric id in
                // decimal. For example, screen name abc with id 42 ends in abc/status/42.
                return "http://twitter.com/" + _user.screen_name + "/status/" + idValue;
            }
        }

        public User OriginalUser
        {
            get
            {
                // A retweet's own user is the one who retweeted, so the original author comes from
                // the retweeted status.
                return IsRetweet ? retweetStatus.user : _user;
            }
        }

        public bool IsRetweet
        {
            get
            {
                return retweetStatus != null;
            }
        }

        public List<ExtendedMediaEntity> Photos
        {
            get
            {
                // Keeps media whose type equals photo exactly. Media of photo, video, photo yields
                // two items, and none matching yields an empty list. A missing extended-entity set
                // yields null, not the empty fallback that extended_entities uses.
                if (IsRetweet)
                {
                    if (retweetStatus.extended_entities != null)
                        return (from m in retweetStatus.extended_entities.media where m.type == "photo" select m).ToList();
                    else
                        return null;
                }
                else
                {
                    if (this.extendedentitiesValue != null)
                        return (from m in extendedentitiesValue.media where m.type == "photo" select m).ToList();
                    else
                        return null;
                }
            }
        }

        public List<ExtendedMediaEntity> Videos
        {
            get
            {
                // Same selection as Photos but with type video, drawn from the retweeted status
                // when there is one.
                if (IsRetweet)
                {
                    if (retweetStatus.extended_entities != null)
                        return (from m in retweetStatus.extended_entities.media where m.type == "video" select m).ToList();
                    else
                        return null;
                }
                else
                {
                    if (this.extendedentitiesValue != null)
                        return (from m in extendedentitiesValue.media where m.type == "video" select m).ToList();
                    else
                        return null;
                }
            }
        }

        public string RetweeterUserName
        {
            get
            {
                // Reads the user on the retweeted status, so it needs IsRetweet to be true.
                // Otherwise retweetStatus is null and the read throws.
                return retweetStatus.user.name;
            }
        }

        TwitterEntity ITweet.Entitie
        {
            get
            {
                // Returns the raw field, which may be null. The entities property below
                // substitutes an empty set.
                return entitiesValue;
            }
        }
        TwitterExtendedEntity ITweet.ExtendedEntities
        {
            get
            {
                return extendedentitiesValue;
            }
        }

        /// <summary>
        /// The author's name and screen name; of a retweet, the original author's.
        /// </summary>
        public string Name
        {
            get
            {
                return OriginalUser.name;
            }
        }

        public string ScreenName
        {
            get
            {
                return OriginalUser.screen_name;
            }
        }

        /// <summary>
        /// Who retweeted it (name and screen name); null when it is no retweet.
        /// </summary>
        public string RetweetedByUsername
        {
            get
            {
                return IsRetweet ? _user.name : null;
            }
        }

        public string RetweetedByScreenName
        {
            get
            {
                return IsRetweet ? _user.screen_name : null;
            }
        }

        /// <summary>
        /// The page the tweet opens: its detail.
        /// </summary>
        public ApplicationItem LinkTo
        {
            get
            {
                // Builds a fresh ApplicationItem on every read, named after OriginalUser and
                // carrying this tweet as the detail widget's data.
                return new ApplicationItem { Name = Name, Widget = "TwitterDetail", WidgetData = this };
            }
        }

        public string CreatedAt
        {
            get
            {
                return dateString;
            }
        }

        public string text
        {
            get
            {
                return _text;
            }
        }

        public User user
        {
            get
            {
                return _user;
            }
        }

        public long Id
        {
            get
            {
                return idValue;
            }
        }

        public bool favorited
        {
            get
            {
                return favoriteBool;
            }
            set
            {
                favoriteBool = value;
            }
        }

        /// <summary>
        /// When the tweet was made, in a form DateTime.Parse reads (Twitter's own form is not).
        /// </summary>
        public string created_at
        {
            get
            {
                DateTime date;
                // Parses with the invariant culture and normalizes to UTC, so the round-trip o
                // format ends in Z. If parsing fails, including on null, the raw string comes back
                // unchanged.
                return DateTime.TryParseExact(dateString, "ddd MMM dd HH:mm:ss zzz yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date) ? date.ToString("o") : dateString;
            }
        }

        /// <summary>
        /// The media of the tweet, of a retweet the original's.
        /// </summary>
        public TwitterExtendedEntity extended_entities
        {
            get
            {
                // Never null. It uses the retweeted status's set for a retweet and the tweet's own
                // set otherwise, and when that set is null it returns a new one with an empty
                // media list.
                return (IsRetweet ? retweetStatus.extended_entities : extendedentitiesValue) ?? new TweetExtendedEntities { media = new List<ExtendedMediaEntity> () };
            }
        }

        public string id_str
        {
            get
            {
                return idValue.ToString ();
            }
        }

        public T AsJavaScript<T>() where T : class
        {
            // A plain as cast that returns this typed as T, or null when Tweet is not a T.
            return this as T;
        }

        public string IdString
        {
            get
            {
                return id_str;
            }
        }

        public long createdlong
        {
            get
            {
                DateTime date;
                // Re-parses the output of created_at, subtracts the 1970 epoch and truncates to
                // whole seconds. A time 90.7 seconds past the epoch gives 90, and unparseable text
                // gives 0.
                return DateTime.TryParse(created_at, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date) ? (long)(date - new DateTime(1970, 1, 1)).TotalSeconds : 0;
            }
        }

        public object predoc
        {
            get
            {
                return null;
            }
        }

        public string ResponseEntityType
        {
            get
            {
                return "tweet";
            }
        }

        public TwitterEntity entities
        {
            get
            {
                // Never null. The fallback TweetEntities has null urls and media, which the counts
                // below treat as zero.
                return entitiesValue ?? new TweetEntities();
            }
        }

        /// <summary>
        /// How many links and media the tweet has, as the row's link panel shows them.
        /// </summary>
        public string UrlsAsString
        {
            get
            {
                // A null list counts as zero, so three urls give 3 links and none give 0 links.
                return (entities.urls == null ? 0 : entities.urls.Count) + " links";
            }
        }

        public string MediaAsString
        {
            get
            {
                return (entities.media == null ? 0 : entities.media.Count) + " media";
            }
        }
    }
}
