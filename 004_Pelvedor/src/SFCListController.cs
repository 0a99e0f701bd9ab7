using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using Foundation;

namespace Pelvedor
{
	[Widget("Salesforce Chatter")]
	partial class SFCListController : BaseList<SFCItem, SFCFeedCell>
	{
		bool didStart = false;
		ApplicationItem detailChild;
		SFServiceProvider salesforceServiceProvider;
		PulseTimer autoUpdateTimer;
		bool didFailBefore;
		
		public override void ViewDidLoad() 
		{
		}
		
		/// <summary>
		/// Runs on each start. It hooks the login callback and points the provider at this screen's
		/// URI before checking state, so a later OAuth result comes back here.
		/// </summary>
		protected override void ViewDidStart() 
		{
			if (salesforceServiceProvider != null) {
				salesforceServiceProvider.LoginCallback -= HandleOAuthLoginCallback;
			}
			salesforceServiceProvider = ((SFCModuleConfiguration)ApplicationItem.ModuleConfiguration).Connection.Provider;
			salesforceServiceProvider.LoginCallback += HandleOAuthLoginCallback;
			salesforceServiceProvider.UpdateURI = URI;
			
			// When CheckConnection returns true the method stops at this point, skipping the token
			// copy, the first load and the login prompt.
			if (AppDelegate.Current.Context.CheckConnection() == true) {
				return;
			}
			
			if (salesforceServiceProvider.IsLoggedIn) {
				SFActiveDataConnector.ActiveAccessToken = salesforceServiceProvider.AccessToken;
			}
			
			// The first fetch happens only once per controller while logged in. Later starts rely
			// on the access-token and timer events to refresh.
			if (!didStart && salesforceServiceProvider.IsLoggedIn) {
				Update();
				didStart = true;
			}
			else if (!salesforceServiceProvider.IsLoggedIn) {
				Login();
			}
		}
		
		public override void ViewDidAppear(bool animated) 
		{
			base.ViewDidAppear(animated);
			
			// Re-enables auto-refresh on returning to the screen, if a timer exists and was
			// paused, for example by the failure handler.
			if (autoUpdateTimer != null && !autoUpdateTimer.Enabled) { 
				autoUpdateTimer.Enabled = true;
			}
		}
		
		internal override void BindCell(SFCItem item, SFCFeedCell cell)
		{
			Bind(item, cell, false);
		}
		
		/// <summary>
		/// A row is as high as Bind measures its text.
		/// </summary>
		internal override void BindData()
		{
			base.BindData();
			if (currentTableSource == null)
				return;
			currentTableSource.GetHeightForRowHandler = (item, tableView, indexPath) => {
				var cell = new SFCFeedCell();
				Bind(item, cell, true);
				return cell.Frame.Height;
			};
			TableView.ReloadData();
		}
		
		void Bind(SFCItem item, SFCFeedCell cell, bool measure)
		{		
			// Builds the plain text of a post from its segments, joined by single spaces. Text
			// segments give their text, mentions give the mentioned record's name, and any other
			// segment type adds an empty string, so it still leaves an extra space.
			string result = string.Join(" ", item.Body.MessageSegments.Select(i => { 
				if (i.Type == "Text")		
					return i.Text;	
				else if (i.Type == "Mention")	
					return i.Record.Name;	
				else	
					return string.Empty;	
			})	
			.ToArray());	
					
			// In measure mode only the text height is computed and the cell is left unbound, so no
			// web load, photo fetch or menu setup happens while sizing rows.
			if (measure) {	
				MeasureObjectHeight(result, StandardFont, cell);	
				return;	
			}	
					
			ApplyItemStyle(cell.LinTitle, item);	
					
			// Links tapped inside the post open the detail screen and stop the web view from going
			// there. Every other load, including the initial HTML string, is allowed.
			cell.WebContent.ShouldStartLoad = (webView, request, navigationType) => {	
				if (navigationType == UIWebViewNavigationType.LinkClicked) { 	
					ShowDetailForItem(item);	
					return false;	
				} 	
				return true;	
			};	
					
			// The text is HTML-encoded before it is wrapped into the page, so markup in a post
			// shows as literal text rather than being rendered.
			cell.WebContent.LoadHtmlString(FullString(System.Net.WebUtility.HtmlEncode(result), StandardFont), new NSUrl(ApplicationItem.ServerURLString));	
			cell.LblName.Text = item.CreatedBy.Name;	
			cell.LblTimeStamp.Text = item.CreatedDate.FormatTimeAgo();	
					
			// The photo arrives on a callback that may not be on the main thread, so the image is
			// set through InvokeOnMainThread. The stream is disposed once the image data has been
			// read.
			WebService.WebService.Instance.DataProvider.GetUriContent(item.CreatedBy.Photo.SmallPhotoUrl, inStream => {	
				using (inStream) {	
					InvokeOnMainThread(() => cell.ImgPhoto.Image = UIImage.LoadFromData(NSData.FromStream(inStream)));	
				}	
			});	
					
			var menuButtons = RenderMenuButtons();	
					
			cell.BtnHamburger.SetActive(item, ApplicationItem, menu: () => this, child: menuButtons);	
					
			ApplyGenericStyles(cell.WebContent, true);	
		}

		internal override void DidSelectRow(SFCItem item, Foundation.NSIndexPath indexPath) 
		{
			ShowDetailForItem(item);
		}
		
		internal override void CleanUp() 
		{
		}
		
		void UserCanceledAuthorization(object sender, EventArgs e)
		{
			this.BtnBack_TouchUpInside(sender, e);
		}
		
		protected SFCDataConnector SFActiveDataConnector { get { return (SFCDataConnector)salesforceServiceProvider.ActiveDataConnector; } }
		protected SFServiceProvider SalesforceServiceProvider { get { return salesforceServiceProvider; } }
		
		/// <summary>
		/// Accepts a configured sort only as exactly "Field order" with a field and order from the
		/// lists below. Matching is case-sensitive, so "Name asc" is used while "Name ASC" or
		/// "Name" falls back to "LastModifiedDate Desc".
		/// </summary>
		void CreateSortExpression() 
		{
			var supportedSortFields = new string[] { "CreatedDate", "Id", "LastModifiedDate", "Name", "SystemModstamp" };
			var supportedSortOrders = new string[] { "asc", "desc" };
			
			sortExpression = "LastModifiedDate Desc"; // default
			
			var sortExpressionComponents = ApplicationItem.ModuleConfiguration.SortField != null ? ApplicationItem.ModuleConfiguration.SortField.Split(' ') : null;
			
			if (sortExpressionComponents != null && sortExpressionComponents.Length == 2) 
			{
				var sortField = sortExpressionComponents[0];
				var sortOrder = sortExpressionComponents[1];
				
				if (supportedSortFields.Contains(sortField) && supportedSortOrders.Contains(sortOrder)) 
				{
					sortExpression = sortField + " " + sortOrder;
				}
			}
		}
		
		/// <summary>
		/// A callback without an access_token is treated as the user cancelling, and the screen
		/// navigates back.
		/// </summary>
		void HandleOAuthLoginCallback(Dictionary<string, string> parameters) 
		{
			if (parameters != null && parameters.ContainsKey("access_token")) {
				var accessToken = parameters["access_token"];
				
				this.SFActiveDataConnector.ActiveAccessToken = accessToken;
				this.Update();
			}
			else {
				UserCanceledAuthorization(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Handles only the first failure. Every later call returns at once, so a failing retry
		/// cannot loop through here again.
		/// </summary>
		void HandleUpdateFailed(object sender, UnhandledExceptionEventArgs e) 
		{
			if (didFailBefore) {
				return;
			}
			
			didFailBefore = true;
			
			try {
				// The token is compared with the literal text "null", not with a null reference.
				if (SFActiveDataConnector.ActiveAccessToken == "null") 
				{
					Login();
				}
				
				Update();
			}
			catch (Exception) {
				if (autoUpdateTimer != null && autoUpdateTimer.Enabled) { 
					autoUpdateTimer.Enabled = false; 
				}
				this.ShowLoading(true);
				this.RemoveLoading(true);
				this.ShowMessage("Network error\nPlease check your internet connection and try again later.");
			}
		}
		
		void WireCustomEvents() 
		{
			SalesforceServiceProvider.AccessTokenDidUpdate += HandleAccessTokenDidUpdate;
		}
		
		/// <summary>
		/// Also disables and disposes the auto-update timer, so it cannot fire after the screen is
		/// unwired.
		/// </summary>
		void UnwireCustomEvents() 
		{
			SalesforceServiceProvider.AccessTokenDidUpdate -= HandleAccessTokenDidUpdate;
			
			if (autoUpdateTimer != null) {
				autoUpdateTimer.Enabled = false;
				autoUpdateTimer.Dispose();
			}
		}
		
		void HandleAccessTokenDidUpdate(object sender, EventArgs e)
		{
			this.Update();
		}
		
		void ShowDetailForItem(SFCItem selectedItem) 
		{
			// The detail child is looked up once and cached. First throws if no child has ID
			// "SFC_DETAIL".
			if (detailChild == null) {
				detailChild = ApplicationItem.Children.First(c => c.ID == "SFC_DETAIL");
			}
			
			var controller = detailChild.CreateController(null) as SFCFeedItemController;
			var url = UrlHelper.ToFriendlySlug(AppDelegate.Current.Context.GetAbsoluteIOSPath(controller.URI));
			var route = AppDelegate.Current.Context.MainController.NavigationController.RouteTable.Resolve(url, new { currentItem = selectedItem });
			
			// The detail screen is pushed only when the route table resolves its URL for this
			// item.
			if (route != null) { 
				AppDelegate.Current.Context.MainController.NavigationController.PushController(null, controller, url, true, new { currentItem = selectedItem });
			}
		}
		
		string sortExpression;

		/// <summary>
		/// Loads the feed with the provider's connector, in the order of the item's SortField (else
		/// newest change first), and shows it, a row an item; the sign-in message goes once it is there.
		/// </summary>
		void Update()
		{
			var connector = SFActiveDataConnector;
			if (connector == null)
				return;
			CreateSortExpression();
			connector.SortExpression = sortExpression;
			connector.InitializeDataSource();
			ShowRowsOf(connector.DataSource);
		}
		
		void Login() 
		{
			ShowLoading();
			ResultLabel.Text = "You need to log into Salesforce before you can see any social updates.".ToUpper();
			
			salesforceServiceProvider.Login();
		}
	}
}
