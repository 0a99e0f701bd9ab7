/*
 * Turns a Vimeo item into a video model for display. It takes a preview image of about 200 points,
 * the widest image, the highest-quality file, and the title, text, date and counts. Most data is
 * written through set-only properties and read back through the IVideo members such as Name,
 * Image, ViewCount and PubDate.
 */
using System;
using System.Diagnostics;
using System.Linq;

using Pelvedor.DataModel;

namespace Pelvedor
{
    [DebuggerDisplay("VMVideo: {Title}")]
    [Serializable]
    class VMVideo : IVideo
    {
        private string _title;
        private string _playerUrl;
        private string _uploadDate;
        private string _previewImageUrl;
        private string _largeImgUri;
        private string _description;
        private int _views;
        private int _likes;
        private int _dislikes;

        public string Title
        {
            set
            {
                _title = value;
            }
        }

        public string PlayerUrl
        {
            set
            {
                _playerUrl = value;
            }
        }

        public string UploadDate
        {
            set
            {
                _uploadDate = value;
            }
        }

        public string PreviewImageUrl
        {
            set
            {
                _previewImageUrl = value;
            }
        }

        public string LargeImgUri
        {
            set
            {
                _largeImgUri = value;
            }
        }

        public string Description
        {
            set
            {
                _description = value;
            }
        }

        public TimeSpan? Duration
        {
            set
            {
            }
        }

        public int Views
        {
            set
            {
                _views = value;
            }
        }

        public int Likes
        {
            set
            {
                _likes = value;
            }
        }

        public int DisLikes
        {
            set
            {
                _dislikes = value;
            }
        }

        internal VMVideo()
        {
        }

        internal VMVideo(VimeoObject item)
        {
            // A thumbnail exactly 200 wide is the first choice.
            var sizedThumb = item.Thumbnails.FirstOrDefault(t => t.Width == 200);

            if (sizedThumb == null)
            {
                // When no thumbnail lies in that width range, the preview URL stays null.
                var previewImageSize = item.Thumbnails.Where(t => t.Width > 190 && t.Width <= 320).Select(t => (int?)t.Width).Max();
                _previewImageUrl = item.Thumbnails.FirstOrDefault(t => t.Width == previewImageSize)?.Uri;
            }
            else
            {
                _previewImageUrl = sizedThumb.Uri;
            }

            // The large image is the widest thumbnail, which would be 640 in that example.
            var largeImageSize = item.Thumbnails.Max(t => t.Width);
            _largeImgUri = item.Thumbnails.FirstOrDefault(t => t.Width == largeImageSize).Uri;
            // The file with the highest Quality becomes the player URL; with no files, it stays
            // null.
            _playerUrl = item.Files.OrderByDescending(f => f.Quality)
                                   .FirstOrDefault()
                                   ?.Uri;
            _title = item.name;
            _description = item.description;
            // The date is parsed and written back as text in the current culture; PubDate parses
            // it again.
            _uploadDate = string.IsNullOrWhiteSpace(item.created_time)
                                  ? string.Empty
                                  : DateTime.Parse(item.created_time)
                                            .ToString();
            _views = item.StatsNumPlays;
            _likes = item.StatsNumLikes;
            _dislikes = item.StatsNumLikes;
        }

        /// <summary>
        /// The video's id at Vimeo.
        /// </summary>
        public string ContentId { get; set; }

        public string Name { get { return _title; } }

        public int ViewCount { get { return _views; } }

        /// <summary>
        /// The duration is not kept, so the length reads zero.
        /// </summary>
        public int Length { get { return 0; } }

        /// <summary>
        /// Starts as an empty list that callers fill.
        /// </summary>
        public System.Collections.Generic.List<string> FlashVoters { get; } = new System.Collections.Generic.List<string>();

        public DateTime PubDate
        {
            get
            {
                DateTime date;
                // An empty or unparseable date reads as DateTime.MinValue.
                return DateTime.TryParse(_uploadDate, out date) ? date : DateTime.MinValue;
            }
        }

        public string Image { get { return _previewImageUrl; } }

        /// <summary>
        /// The image is read from its url when shown, so it is ready at once.
        /// </summary>
        public void SetVideoImage(string url, Action<string> loaded)
        {
            loaded(url);
        }

        public void CancelGetVideoImage()
        {
        }

        /// <summary>
        /// The Vimeo id is the same value as ContentId.
        /// </summary>
        public string VimeoId { get { return ContentId; } }

        public bool IsSystemVideo { get { return false; } }

        public Guid? ApplicationItemId { get; set; }
    }
}
