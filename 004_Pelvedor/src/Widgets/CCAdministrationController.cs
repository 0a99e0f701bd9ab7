/*
 * Lists the application's registered users for an administrator and lets them open one user's
 * details or export all users by mail. ViewDidStart fills the row template and shows the rows of
 * the active data connector's data source. Each time a result arrives, HandleResult runs
 * SetupGrouping, which can add a header label from a participation setting and groups the rows.
 * ViewDidAppear looks up the details child item and a MessageCenter item for the navigation bar.
 * Selecting a row hands its shop id to the details item as a content filter. The export asks for
 * confirmation, fetches the users on a thread-pool thread and passes the text to MailTo, which
 * presents the mail composer on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.Shop.Services;
using Foundation;
using Newtonsoft.Json.Linq;
using Pelvedor.IoC;
using UIKit;

namespace Pelvedor.Widgets
{
	[Widget("InternalCCRegisteredUsers")]
	[Preserve(AllMembers=true)]
	class CCAdministrationController : TemplateBaseList<CMSListContent>
	{
		#region Fields
        /// <summary>
        /// Markup for one row: name and e-mail on the left, AccountValue and a caption on the
        /// right. The {0} placeholder is filled by string.Format in ViewDidStart, so any literal
        /// brace added here must be doubled, or Format throws.
        /// </summary>
        private const string ItemTemplate = 
            "<container direction=\"horizontal\" padding=\"10\">" +
            "	<container direction=\"vertical\" padding=\"0, 10, 0, 0\">" + 
            "		<label field=\"Name\" bold=\"true\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" + 
            "		<label field=\"Email\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" + 
            "	</container>" + 
            "	<container direction=\"vertical\" padding=\"0, 10, 0, 0\" width=\"wrap_content\" valign=\"center\">" + 
            "		<label field=\"AccountValue\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
            "		<label value=\"{0}\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" + 
            "	</container>" + 
            "</container>";
        /// <summary>
        /// The child item that shows one user's details. ViewDidAppear sets it, or
        /// ShowCustomerDetails looks it up later. It is null when no such item exists.
        /// </summary>
        private ApplicationItem customerDetailsChild;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor used by the runtime.
        /// </summary>
        public CCAdministrationController()
		{

		}

		/// <summary>
		/// Used internally by Xamarin to mark its Managed / Native boundary.
		/// </summary>
		/// <param name="ptr">Native data pointer.</param>
		public CCAdministrationController(IntPtr ptr)
			: base(ptr)
		{

		}
		#endregion

        #region UIViewController Overrides
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            TrackEvent(EventNames.ManageCustomerCards);

            // The handler is attached on each load. ExportButton creates the button on first
            // access and adds it to the view.
            ExportButton.TouchUpInside += (object sender, EventArgs e) => HandleExportButtonClicked();
            ExportButton.SetTitle(DefaultExportButtonText, UIControlState.Normal);
        }
        #endregion

		#region TemplateBaseList Overrides
		protected override void ViewDidStart()
		{		
			// The rows are the registered users the item's connector fetches, highest value first,
			// each shown with the item template.
			Template = string.Format(ItemTemplate, "points");
			var connector = ActiveDataConnector;
			connector.InitializeDataSource();
			ShowRowsOf(connector.DataSource);
        }
		#endregion              

        #region Methods

		private void HandleExportButtonClicked()
		{
			RequestExportOfApplicationUsers();
		}

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            #region Applicationitem Check
			IEnumerable<ApplicationItem> aiItems = null;
			// This returns the item when this screen's own item already has the details widget.
			// Otherwise it returns null and aiItems receives the matching children.
			var targetAppItem = ApplicationItem.FindApplicationItemWithWidget (this.ApplicationItem,ApplicationItemCollection.Children, this.Context, "CCTeltebexCustomerDetails", out aiItems, null);
			if (targetAppItem != null) //Current applicationItem is customerDetails
			{
                this.Title = targetAppItem.Fields.Name;
			} 
			else 
			{
                // aiItems is read only on this branch. With no match the field is reset to null,
                // so ShowCustomerDetails searches the children again.
                if (aiItems.Count() > 0)
                {
                    customerDetailsChild = aiItems.First();
                }
                else
                {
                    customerDetailsChild = null;
                }
			}

            var appSettingsService = Create<IApplicationSettingsService>();
            var currApp = appSettingsService.CurrentApplication;
        	// Searches every item of the current application for a MessageCenter widget. Items
        	// without a widget are skipped before the ordinal comparison.
        	var searchAppItm = ApplicationItem.FindApplicationItems(currApp.ApplicationItems,
                item => 
                {            
                    if (item.Widget == null)
                    {
                        return false;
                    }

                    return string.Equals(item.Widget, "MessageCenter");
                }
            );

            if (searchAppItm.Count() > 0)
            {
                // When at least one match exists, the right bar button opens the first match. The
                // button is set again on each appearance.
                this.NavigationItem.SetRightBarButtonItem(new UIBarButtonItem(UIImage.FromFile("Images/message-icon.png"), UIBarButtonItemStyle.Bordered, (sender, args) => {
                    searchAppItm.First().InvokeAction(this);
                }), false);

                AMWidget.UpdateMessageCenterIcon();
            }

            #endregion
        }

		/// <summary>
		/// Runs after every result. With EnableFiltering, the participation setting is taken only
		/// from children whose widget equals CCParticipationSetting's type name, ignoring case.
		/// Otherwise it is taken from all children.
		/// </summary>
		private void SetupGrouping()
		{
			var fields = new List<string>() { "AccountValue" };

			var collection = ApplicationItemCollection.AsEnumerable();

			if (EnableFiltering)
				collection = ApplicationItem.FindApplicationItems(this.ApplicationItemCollection, (item) => string.Equals(item.Widget, CCParticipationSetting.WidgetTypeName, StringComparison.InvariantCultureIgnoreCase));

			var setting = ApplicationItem.GetMostAccurateSetting<CCParticipationSetting>(collection);
			// With a setting, a label showing its SearchHeaderText is laid out 44 points high in
			// the accent colour. The table is then inset 44 points at the top so the label does
			// not cover the first row.
			if (setting != null)
			{
				var view = new UILabel();
				var views = new UIView[] { view };

				var layouter = UIViewLayouter.Create("vertical padding:5,5,5,5 margins:0,0,0,0 height:44", this.View);
				view.TextColor = AMThemeManager.CurrentTheme.GetCurrentColorDefinition().AccentColor.ToUIColor();
				view.Text = setting.SearchHeaderText;
				service.LayoutViewGroup(ApplicationFontSize.MEDIUM, this.View, this, views, layouter);

				view.Layer.ShadowColor = AMThemeManager.CurrentTheme.GetCurrentColorDefinition().ShadowColor.ToUIColor().CGColor;

				this.tblContent.ContentInset = new UIEdgeInsets(44, 0, 0, 0);
			}

			// Rows are grouped on AccountValue. Each row's group key is the string value of its
			// first metadata entry.
			this.colResult.GroupingOptions = GroupDescription.Create(fields, 0, item => (string)item.Fields.Metadata[0].Value);
		}

		internal override void DidSelectRow(CMSListContent item, NSIndexPath indexPath)
		{
			// Guid.Parse throws FormatException when the row's ShopId is not a GUID.
			this.ShowCustomerDetails (Guid.Parse(item.Fields.ShopFields.ShopId));
		}

		protected override void HandleResult(IList<CMSListContent> result)
		{
			base.HandleResult(result);

			this.SetupGrouping();
		}

		private void ShowCustomerDetails(Guid customerId)
		{
            // Used when ViewDidAppear found no details item. This search of the children ignores
            // case.
            if (customerDetailsChild == null)
            {
                customerDetailsChild = ApplicationItem.FindApplicationItem(this.ApplicationItemCollection, (item) => string.Equals("CCTeltebexCustomerDetails", item.Widget, StringComparison.InvariantCultureIgnoreCase));
            }

            if (customerDetailsChild != null)
            {
                // The user id reaches the details screen as a content filter stored in the child
                // item's metadata before its action runs.
                customerDetailsChild.Fields.SetMetadataValueByKey(AMWidget.ID_CONTENT_FILTERS, new ApplicationUserFilter(customerId));

                customerDetailsChild.InvokeAction(this);
            }
            else
            {
                this.Alert(this.Context.CreateTextRule("NoApplicationItemExistsWithWidgetTypeCustomerDetails"));
            }
		}

		/// <summary>
		/// Protected and virtual, so a subclass can replace the export.
		/// </summary>
		protected virtual void RequestExportOfApplicationUsers()
		{
			var uiService = ServiceLocator.Get<IUIService>();
			// The question is the rule text followed by "?". "No" does nothing; "Yes" starts the
			// export.
			uiService.Alert(Title, $"{Context.RuleComponent.Create("ExportApplicationUsers")}?", "No", delegate {}, "Yes", (int index) => {
				// begin export
				ThreadPool.QueueUserWorkItem((state) => 
				{			
					var shopApi = ServiceLocator.Get<IShopApi>();
					// The shop API is called off the main thread and authorised with the signed-in
					// user's token.
					var result = shopApi.ExportRegisteredUsers(UserToken);
					if (result.Success)
					{
						// MailTo does its UI work on the main thread. Wait blocks only this worker
						// thread, until the composer is presented or the mailto link is opened.
						MailTo(Context.RuleComponent.Create("ApplicationUsersFileName"), Context.RuleComponent.Create("ApplicationUsersCSVMailMessage"), Context.RuleComponent.Create("ApplicationUsersCSV").ToString(), result.Result).Wait();
					}
					else
					{
						// On failure the status error and message are shown as an alert.
						uiService.Alert(result.StatusError, result.StatusMessage);
					}
				});
			});
		}
		#endregion

		#region Screen members
		UIButton exportButton;

		/// <summary>
		/// The button above the list that exports the registered users.
		/// </summary>
		private UIButton ExportButton
		{
			get
			{
				if (exportButton == null)
				{
					// Created on first access, as wide as the view and 44 points high.
					exportButton = new UIButton(new CoreGraphics.CGRect(0, 0, View.Bounds.Width, 44));
					View.AddSubview(exportButton);
				}
				return exportButton;
			}
		}

		private const string DefaultExportButtonText = "Export";

		/// <summary>
		/// The items this screen's item holds.
		/// </summary>
		private ApplicationItemCollection ApplicationItemCollection
		{
			// Each read wraps the item's children in a new collection. With no item, the children
			// passed in are null.
			get { return new ApplicationItemCollection(ApplicationItem?.Children); }
		}

		/// <summary>
		/// Whether only the participation items set up the list (item property EnableFiltering).
		/// </summary>
		private bool EnableFiltering
		{
			// True only for the text "true" in any casing. A missing property reads as false.
			get { return string.Equals(ApplicationItem?["EnableFiltering"], "true", StringComparison.OrdinalIgnoreCase); }
		}

		private IUIService service { get { return ServiceLocator.Get<IUIService>(); } }

		private UITableView tblContent { get { return TableView; } }

		private readonly ResultCollection colResult = new ResultCollection();

		/// <summary>
		/// The signed-in user's token, with which the portal answers for the user.
		/// </summary>
		private string UserToken { get { return ContextService.Context.GetCurrentUser()?.Token; } }

		/// <summary>
		/// Mails the text as an attachment of the name; a device that cannot send mail is asked
		/// through a mailto: link (without the attachment).
		/// </summary>
		private System.Threading.Tasks.Task MailTo(string subject, string message, string fileName, string content)
		{
			// The task completes once the composer is presented or the link is opened, not when
			// the mail is sent.
			var done = new System.Threading.Tasks.TaskCompletionSource<bool>();
			InvokeOnMainThread(() =>
			{
				if (MessageUI.MFMailComposeViewController.CanSendMail)
				{
					var composer = new MessageUI.MFMailComposeViewController();
					composer.SetSubject(subject);
					composer.SetMessageBody(message, false);
					// A null content becomes an empty attachment, still named fileName and typed
					// text/csv.
					composer.AddAttachmentData(NSData.FromString(content ?? string.Empty), "text/csv", fileName);
					// The composer dismisses itself however the user finishes with it.
					composer.Finished += (sender, e) => composer.DismissViewController(true, null);
					PresentViewController(composer, true, null);
				}
				else
					UIApplication.SharedApplication.OpenUrl(new NSUrl("mailto:?subject=" + Uri.EscapeDataString(subject ?? string.Empty) + "&body=" + Uri.EscapeDataString(message ?? string.Empty)));
				done.SetResult(true);
			});
			return done.Task;
		}
		#endregion
	}
}
