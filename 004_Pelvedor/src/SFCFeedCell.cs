/*
 * A table cell for a feed post, with labels for the poster's name, time, likes, comments and
 * message plus a profile image. The views come either from a layout template or from default views
 * built in code. LoadTemplate applies the template to the content view, and BuildCell then finds
 * each view by the template's tag list. BuildDefaultViews instead builds a fixed title line and a
 * web view the first time LinTitle, LblName, LblTimeStamp, ImgPhoto, BtnHamburger or WebContent is
 * read. ApplyTheme colours the labels that exist and sets their fonts from the current widget's
 * tint value and the theme's named key sets.
 */
using System;
using UIKit;
using CoreGraphics;
using Pelvedor.New;

namespace Pelvedor
{
    class SFCFeedCell: UITableViewCell, IApplyTheme, ICanUnwireEvents
    {
        // Keep the used elements for theming purpose
        UILabel lblActorName;
        /// <summary>
        /// These fields stay null until BuildCell or BuildDefaultViews fills them.
        /// </summary>
        UILabel lblPlacedAt;
        DWLabel lblLikes;
        DWLabel lblComments;
        DWImageView imgUserImage;
        DWTextView lblMessage;
        DWImageView attachmentView;

        /// <summary>
        /// Set by LoadTemplate through BindHolder; BuildCell and SetAttachment read its ViewTags,
        /// so LoadTemplate has to run before either of them.
        /// </summary>
        protected LayoutTemplate layout;
        protected virtual void BindHolder(LayoutTemplate layout)
        {
            this.layout = layout;
        }

        void ICanUnwireEvents.DoUnwireEvents()
        {
        }

        /// <summary>
        /// The name label stands in for the standard text label and is null until a template or the
        /// default views supply it.
        /// </summary>
        public override UILabel TextLabel { get { return lblActorName; } }
        /// <summary>
        /// Unlike the properties below, these return the fields as they are and build nothing.
        /// </summary>
        internal UILabel PlacedAt { get { return lblPlacedAt; } }
        internal DWImageView ProfileImage { get { return imgUserImage; } }
        internal DWTextView Message { get { return lblMessage; } }
        internal DWLabel Likes { get { return lblLikes; } }
        internal DWLabel Comments { get { return lblComments; } }

        DWLinearLayout linTitle;
        UIWebView webContent;
        HamburgerButton btnHamburger;

        /// <summary>
        /// The row's title line: the poster's photo, name and time, and the menu button.
        /// </summary>
        internal DWLinearLayout LinTitle { get { BuildDefaultViews(); return linTitle; } }
        /// <summary>
        /// Each of these builds the default views first, so reading any one of them creates the
        /// whole title line.
        /// </summary>
        internal UILabel LblName { get { BuildDefaultViews(); return lblActorName; } }
        internal UILabel LblTimeStamp { get { BuildDefaultViews(); return lblPlacedAt; } }
        internal DWImageView ImgPhoto { get { BuildDefaultViews(); return imgUserImage; } }
        internal HamburgerButton BtnHamburger { get { BuildDefaultViews(); return btnHamburger; } }

        /// <summary>
        /// The post's text, as a page under the title line.
        /// </summary>
        internal UIWebView WebContent { get { BuildDefaultViews(); return webContent; } }

        /// <summary>
        /// Makes the views of the row that no layout template built: a title line of 50 high with
        /// the photo (40 by 40), the name over the time and the menu button, and the text under it.
        /// </summary>
        void BuildDefaultViews()
        {
            // linTitle marks that the default views exist, so the build runs only once per cell.
            if (linTitle != null)
                return;
            // Falls back to the screen width while the content view has no size yet. Example: a
            // width of 320 gives name and time labels 220 wide and puts the menu button at x 275.
            var width = ContentView.Bounds.Width > 0 ? ContentView.Bounds.Width : UIScreen.MainScreen.Bounds.Width;
            linTitle = new DWLinearLayout(new CGRect(0, 0, width, 50), Orientation.horizontal);
            // Views already found through a template are kept and moved into the title line rather
            // than replaced.
            if (imgUserImage == null)
                imgUserImage = new DWImageView(new CGRect(5, 5, 40, 40));
            if (lblActorName == null)
                lblActorName = new UILabel(new CGRect(50, 5, width - 100, 20));
            if (lblPlacedAt == null)
                lblPlacedAt = new UILabel(new CGRect(50, 25, width - 100, 20));
            btnHamburger = new HamburgerButton { Frame = new CGRect(width - 45, 5, 40, 40) };
            linTitle.AddSubview(imgUserImage);
            linTitle.AddSubview(lblActorName);
            linTitle.AddSubview(lblPlacedAt);
            linTitle.AddSubview(btnHamburger);
            // The text page starts at 50, just under the title line, and is 60 high.
            webContent = new UIWebView(new CGRect(0, 50, width, 60));
            ContentView.AddSubview(linTitle);
            ContentView.AddSubview(webContent);
        }

        public SFCFeedCell()
            : base()
        {
        }

        public SFCFeedCell(UITableViewCellStyle style, string identifier)
            : base(style, identifier)
        {
        }

        /// <summary>
        /// The list's table makes its rows with this one.
        /// </summary>
        public SFCFeedCell(UITableViewCellStyle style, Foundation.NSString identifier)
            : base(style, identifier)
        {
        }

        public SFCFeedCell(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// The sfc_feed_collection_cell template is bound every time, and the template argument
        /// only decides whether it is applied; with blank text, BuildCell is not run and no views
        /// are looked up.
        /// </summary>
        public void LoadTemplate(string template)
        {
            layout = new LayoutTemplate("sfc_feed_collection_cell");
            BindHolder(layout);

            // Apply specified layout
            if (!string.IsNullOrWhiteSpace(template))
            {
                layout.Apply(ContentView, template);
                BuildCell();
            }
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
        }

        /// <summary>
        /// Final cell methods
        /// </summary>
        void BuildCell()
        {
            // Get plain structure
            lblActorName = ContentView.ViewWithTag(layout.ViewTags[0]) as UILabel;
            // Tags are read by position: 0 name, 1 time, 2 likes, 3 comments, 4 photo, 5 message.
            // A missing view, or one of another type, leaves its field null.
            lblPlacedAt = ContentView.ViewWithTag(layout.ViewTags[1]) as UILabel;
            lblLikes = ContentView.ViewWithTag(layout.ViewTags[2]) as DWLabel;
            lblComments = ContentView.ViewWithTag(layout.ViewTags[3]) as DWLabel;
            imgUserImage = ContentView.ViewWithTag(layout.ViewTags[4]) as DWImageView;
            lblMessage = ContentView.ViewWithTag(layout.ViewTags[5]) as DWTextView;
        }

        /// <summary>
        /// Tag index 6 is the attachment image, which is only hidden when present; layout must
        /// already be set by LoadTemplate.
        /// </summary>
        internal void SetAttachment(SFCItem instance, SFServiceProvider serviceProvider)
        {
            attachmentView = ContentView.ViewWithTag(layout.ViewTags[6]) as DWImageView;
            if (attachmentView != null)
                attachmentView.HidePanel();
        }

        public void ApplyTheme()
        {
            // The tint comes from the current widget's values; Find returns null when there is
            // none, and the cast keeps that null.
            var grabkVal = (WidgetTintColorValue) Variabeles.Instance().CurrentWidget.values.Find(x => x is WidgetTintColorValue);

            var nameKvp = ThemeContext.FindKeyValueSetMatchingNames(ThemeContext.Current.Keys, "lblActorName");
            var dateKvp = ThemeContext.FindKeyValueSetMatchingNames(ThemeContext.Current.Keys, "lblPlacedAt");
            var likesKvp = ThemeContext.FindKeyValueSetMatchingNames(ThemeContext.Current.Keys, "lblLikes");
            var commentsKvp = ThemeContext.FindKeyValueSetMatchingNames(ThemeContext.Current.Keys, "lblComments");
            var totalKvp = ThemeContext.FindKeyValueSetMatchingNames(ThemeContext.Current.Keys, "lblMessage");

            // A missing or blank tint leaves every label colour as it is.
            if (grabkVal != null && !string.IsNullOrWhiteSpace(grabkVal.Value))
            {
                string color = grabkVal.Value;

                if (lblActorName != null)
                    lblActorName.TextColor = color.ToUIColor();

                if (lblPlacedAt != null)
                    lblPlacedAt.TextColor = color.ToUIColor();

                if (lblLikes != null)
                    lblLikes.TextColor = color.ToUIColor();

                if (lblComments != null)
                    lblComments.TextColor = color.ToUIColor();

                if (lblMessage != null)
                    lblMessage.TextColor = color.ToUIColor();               
            }

            // Each font takes the name and size from its key set, and a label or key set that is
            // absent is skipped.
            if (nameKvp != null)
            {
                if (lblActorName != null)
                    lblActorName.Font = UIFont.FromName(nameKvp.GetValue("font"), nameKvp.GetValue("fontsize").SafeParseNFloat());
            }

            if (dateKvp != null)
            {
                if (lblPlacedAt != null)
                    lblPlacedAt.Font = UIFont.FromName(dateKvp.GetValue("font"), dateKvp.GetValue("fontsize").SafeParseNFloat());
            }

            if (likesKvp != null)
            {
                if (lblLikes != null)
                    lblLikes.Font = UIFont.FromName(likesKvp.GetValue("font"), likesKvp.GetValue("fontsize").SafeParseNFloat());
            }

            if (commentsKvp != null)
            {
                if (lblComments != null)
                    lblComments.Font = UIFont.FromName(commentsKvp.GetValue("font"), commentsKvp.GetValue("fontsize").SafeParseNFloat());
            }

            if (totalKvp != null)
            {
                if (lblMessage != null)
                {
                    // Besides its font, the message gets word wrapping and up to 50 lines.
                    lblMessage.Font = UIFont.FromName(totalKvp.GetValue("font"), totalKvp.GetValue("fontsize").SafeParseNFloat());
                    lblMessage.LineBreakMode = UILineBreakMode.WordWrap;
                    lblMessage.Lines = 50;
                }
            }

        }
    }
}
