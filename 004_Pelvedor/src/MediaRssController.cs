/*
 * List widget that shows one media RSS channel's tracks under an album-style header.
 * SetupDatasource takes the first channel, decides from the total duration whether play times
 * include hours, fills the header and builds the table source; DrawCell then passes that choice on
 * to each track cell. The header's album subtype depends on MasterDetailType, and each known type
 * requires four template views. Selecting a row adds a detail page with the track's name and
 * description.
 */
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;
namespace Pelvedor
{
    [Widget("Muziek", 3)]
    class MediaRssController : BaseList<DWTrack, Pelvedor.New.DWTrackListItem>
    {
        UILabel lblAlbumName;
        UILabel lblSubtitle;
        UILabel lblAdditionalInfo;
        DWImageView imgAlbumArt;
        DWImageView imgCdCase;
        /// <summary>
        /// Set in SetupDatasource before the header and the cells use it, so the header total and
        /// every row share one format.
        /// </summary>
        bool showHours;

        DWAlbum rssAlbum;

        #region BaseList<DWTrack> Members

        protected override void SetupDatasource()
        {
            // Only the first data source item is used; First throws when the list is empty, and
            // the cast throws for any other item type.
            var channel = ((MediaRssChannel)this.DatasourceItems.First());

            // Example: tracks of 1800 and 1900 add up to 3700, so hours are shown; a total of 3599
            // would not show them.
            showHours = channel.items.Sum(q => q.Duration) >= 3600;

            // Must come after showHours is set, because the header formats its total play time
            // with it.
            this.SetupHeader(channel);
            this.Datasource = new ManagedTableSource(channel.items, BaseItemCell.CellIdentifier);
            // A track without a section header gets a single space, so a section title is never
            // empty.
            this.Datasource.GetSectionTitle = t => (!string.IsNullOrEmpty(((DWTrack)t).SectionHeader)) ? ((DWTrack)t).SectionHeader : " ";
        }

        void SetupHeader(MediaRssChannel channel)
        {
            // Each known type checks the same four views and builds its album subtype from the
            // same channel fields. For any other type, rssAlbum keeps its previous value, which is
            // null until a known type has run.
            switch (this.MasterDetailType)
            {
                case 30201:  // Plaat
                    #region
                    // A missing template view stops setup with a WidgetException that names the
                    // view's Id.
                    if (imgCdCase == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element DWImageView met Id ImgCdCase.");
                    }
                    if (imgAlbumArt == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element DWImageView met Id ImgAlbumArt.");
                    }
                    if (lblAlbumName == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element UILabel met Id LblAlbumName.");
                    }
                    if (lblSubtitle == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element UILabel met Id LblSubtitle.");
                    }

                    // channel.icon is read here, so the channel needs an icon for its Href.
                    rssAlbum = new DWLPAlbum()
                        {
                            Name = channel.description,
                            ReleaseData = channel.pubDate,
                            Artists = channel.copyright,
                            ArtworkUrl = channel.icon.Href
                        };

                    break;
                #endregion
                case 30202:  // K7
                    #region
                    if (imgCdCase == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element DWImageView met Id ImgCdCase.");
                    }
                    if (imgAlbumArt == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element DWImageView met Id ImgAlbumArt.");
                    }
                    if (lblAlbumName == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element UILabel met Id LblAlbumName.");
                    }
                    if (lblSubtitle == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element UILabel met Id LblSubtitle.");
                    }
                    rssAlbum = new DWK7Album()
                        {
                            Name = channel.description,
                            ReleaseData = channel.pubDate,
                            Artists = channel.copyright,
                            ArtworkUrl = channel.icon.Href
                        };

                    break;
                #endregion
                case 30203:  // CD
                    #region
                    if (imgCdCase == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element DWImageView met Id ImgCdCase.");
                    }
                    if (imgAlbumArt == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element DWImageView met Id ImgAlbumArt.");
                    }
                    if (lblAlbumName == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element UILabel met Id LblAlbumName.");
                    }
                    if (lblSubtitle == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element UILabel met Id LblSubtitle.");
                    }
                    rssAlbum = new DWCDAlbum()
                        {
                            Name = channel.description,
                            ReleaseData = channel.pubDate,
                            Artists = channel.copyright,
                            ArtworkUrl = channel.icon.Href
                        };
                    break;
                #endregion
                case 30204:  // TV
                    #region
                    if (imgCdCase == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element DWImageView met Id ImgCdCase.");
                    }
                    if (imgAlbumArt == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element DWImageView met Id ImgAlbumArt.");
                    }
                    if (lblAlbumName == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element UILabel met Id LblAlbumName.");
                    }
                    if (lblSubtitle == null)
                    {
                        throw new WidgetException(this, "Dit element heeft een ongeldige template. mis het element UILabel met Id LblSubtitle.");
                    }
                    rssAlbum = new DWTVAlbum()
                        {
                            Name = channel.description,
                            ReleaseData = channel.pubDate,
                            Artists = channel.copyright,
                            ArtworkUrl = channel.icon.Href
                        };
                    break;
                    #endregion
            }
            // The same artwork address feeds both the case image and the album art image.
            string imageUrl = rssAlbum.ArtworkUrl;
            // AdditionalInfo acts as a format string: {0} gets the track count and {1} the total
            // play time. For example, 12 tracks lasting 3700 in total are formatted with showHours
            // true.
            string additionalInfo = string.Format(rssAlbum.AdditionalInfo, channel.items.Count(), channel.items.Sum(q => q.Duration).ToPlayTime(showHours));
            imgCdCase.AssignImageByWay(imageUrl);
            lblAlbumName.Text = rssAlbum.Name;
            lblSubtitle.Text = rssAlbum.Artists;
            imgAlbumArt.AssignImageByWay(imageUrl);
            lblAdditionalInfo.Text = additionalInfo;
        }

        /// <summary>
        /// Track cells receive showHours before the base drawing runs; any other cell, or a null
        /// item, goes to the base unchanged.
        /// </summary>
        internal override void DrawCell(DWTrack item, UITableViewCell cell, NSIndexPath indexPath)
        {
            if (item != null && cell is New.DWTrackListItem)
            {
                ((New.DWTrackListItem)cell).showHours = this.showHours;
                base.DrawCell(item, cell, indexPath);
            }
            else
            {
                base.DrawCell(item, cell, indexPath);
            }
        }
        #endregion

        #region IMasterDetailEnabled Members

        /// <summary>
        /// Always true, so this list can be the master side of a master-detail layout.
        /// </summary>
        public override bool CanBeMaster
        {
            get { return true; }
        }

        internal override void DidSelectRow(DWTrack item, NSIndexPath indexPath)
        {
            // The track is looked up again in the first channel by Id; First throws when no track
            // matches.
            var channel = ((MediaRssChannel)this.DatasourceItems.First());
            var track = channel.items.First(e => e.Id.Equals(item.Id));

            var theDetailPage = new Page(track.description);

            var theTitle = new UILabel();
            // The title is 280 wide and 30 tall at (20, 20), so the description starts just below
            // it at y 50.
            theTitle.UpdateFrame(20, 20, 280, 30);
            theTitle.Font = UIFont.BoldSystemFontOfSize(20);
            theTitle.Text = track.Name;

            var theDescription = new UITextView();
            // Example: a 320 by 480 view gives a 280 by 410 text area at (20, 50), which leaves a
            // 20 point margin at the sides and the bottom.
            theDescription.UpdateFrame(20, 50, this.View.Frame.Width - 40, this.View.Frame.Height - 70);
            theDescription.AttributedText = new NSAttributedString(track.description, new UIStringAttributes() { Font = UIFont.SystemFontOfSize(12), ForegroundColor = UIColor.FromRGB(102, 102, 102) });
            theDescription.ScrollIndicatorInsets = UIEdgeInsets.Zero;
            // Removes the text view's default inset around the text.
            theDescription.TextContainerInset = UIEdgeInsets.Zero;

            theDetailPage.AddViews(theTitle, theDescription);
            // The page is added on the detail side of the master-detail controller.
            this.MasterDetailController.AddPage(theDetailPage, Side.Detail);
        }
        #endregion
    }
}
