using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using CoreGraphics;
using Pelvedor.ApplicationManager.Events;

namespace Pelvedor
{
	[Widget("Salesforce query")]
	partial class SFObjectController : BaseList<CMSListContent, DWViewHolderCell>
	{
		IViewHolder<CMSListContent> heightMeausureHolder;
		SFServiceProvider salesforceServiceProvider;
		ApplicationItem child;
		bool didFailBefore;
		
		public override void ViewDidLoad() 
		{
		}
		
		/// <summary>
		/// Same startup as the Chatter list, except it fetches on every start while logged in, not
		/// only the first time.
		/// </summary>
		protected override void ViewDidStart() 
		{	
			if (salesforceServiceProvider != null) {
				salesforceServiceProvider.LoginCallback -= HandleOAuthLoginCallback;
			}
			salesforceServiceProvider = ((SFModuleConfiguration)ApplicationItem.ModuleConfiguration).Connection.Provider;
			salesforceServiceProvider.LoginCallback += HandleOAuthLoginCallback;
			salesforceServiceProvider.UpdateURI = URI;
			
			if (AppDelegate.Current.Context.CheckConnection() == true) {
				return;
			}
			
			if (salesforceServiceProvider.IsLoggedIn) {
				SFActiveDataConnector.ActiveAccessToken = salesforceServiceProvider.AccessToken;
			}
			
			if (salesforceServiceProvider.IsLoggedIn) {
				Update();
			}
			else {
				Login();
			}
		}
		
		internal override void DidSelectRow(CMSListContent item, Foundation.NSIndexPath indexPath) 
		{
			CreateOrUpdateChild(item);
			AppDelegate.Current.Context.MainController.NavigationController.PushController(ApplicationItem.ID, child.CreateController(item) as UIViewController, false);
			// The detail steps through the list's records from the one tapped.
			var detail = AppDelegate.Current.Context.MainController.NavigationController.TopViewController as SFObjectDetailController;
			if (detail != null) {
				detail.CurrentCollection = new System.Collections.ObjectModel.ReadOnlyCollection<CMSListContent>(DataSource);
				detail.CurrentItem = item;
			}
		}
		
		internal override void CleanUp() 
		{
		}
		
		/// <summary>
		/// The cell gets a new PromptView for every bind. Its width is set to the list width after
		/// the layout pass, then laid out again so its height matches before it is attached to the
		/// cell.
		/// </summary>
		internal override void BindCell(CMSListContent item, DWViewHolderCell cell)
		{
			var prompt = (GenericPromptLayout)ApplicationItem.Prompt;
			
			var measureLayout = new GenericPromptLayout(0, 0, ListWidth, Settings.PromptSize.Medium, prompt.PromptFields, prompt.Template);
			
			var view = new PromptView(measureLayout, new CGSize(ListWidth, 100), item);
	
			view.UpdateLayout();
			view.Frame = new CGRect(0, 0, ListWidth, view.Frame.Height);
			view.SetNeedsLayout();
			view.LayoutIfNeeded();
			
			cell.View.View = view;
			cell.View.ClearsContextBeforeDrawing = true;
			cell.View.SetNeedsDisplay();
		}
		
		protected SFDataConnector SFActiveDataConnector { get { return (SFDataConnector)salesforceServiceProvider.ActiveDataConnector; } }
		protected SFServiceProvider SalesforceServiceProvider { get { return salesforceServiceProvider; } }
		
		/// <summary>
		/// listWidth starts at 0 here, so it is expected to be set before the first cell is bound.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			listWidth = 0;
		}
		
		/// <summary>
		/// Here a missing access_token goes through the token-failure handler, which also navigates
		/// back.
		/// </summary>
		void HandleOAuthLoginCallback(Dictionary<string, string> parameters) 
		{			
			if (parameters != null && parameters.ContainsKey("access_token")) {
				var accessToken = parameters["access_token"];
				
				this.SFActiveDataConnector.ActiveAccessToken = accessToken;
				this.Update();
			}
			else {
				HandleAccessTokenUpdateFailed(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Same single-retry failure handling as the Chatter list, but no timer needs stopping.
		/// </summary>
		void HandleUpdateFailed(object sender, UnhandledExceptionEventArgs e) 
		{
			if (didFailBefore) {
				return;
			}
			
			didFailBefore = true;
			
			try {
				if (SFActiveDataConnector.ActiveAccessToken == "null") 
				{
					Login();
				}
				
				Update();
			}
			catch (Exception) {
				this.ShowLoading(true);
				this.RemoveLoading(true);
				this.ShowMessage("Network error\nPlease check your internet connection and try again later.");
			}
		}
		
		void WireCustomEvents() 
		{
			SalesforceServiceProvider.AccessTokenDidUpdate += HandleAccessTokenDidUpdate;
			SalesforceServiceProvider.AccessTokenUpdateFailed += HandleAccessTokenUpdateFailed;
		}
		
		void UnwireCustomEvents() 
		{
			SalesforceServiceProvider.AccessTokenDidUpdate -= HandleAccessTokenDidUpdate;
			SalesforceServiceProvider.AccessTokenUpdateFailed -= HandleAccessTokenUpdateFailed;
		}
		
		void HandleAccessTokenDidUpdate(object sender, EventArgs e)
		{
			this.Update();
		}
		
		void HandleAccessTokenUpdateFailed(object sender, EventArgs e)
		{
			this.BtnBack_TouchUpInside(sender, e);
		}
		
		/// <summary>
		/// On later selections the existing child is reused and only its record is replaced with
		/// the matching one from the child connector's loaded data. First throws if that record is
		/// not in the loaded data.
		/// </summary>
		void CreateOrUpdateChild(CMSListContent item) {
			if (child != null) {
				var sfoObject = (SFObject)item[Settings.Z_OBJECT];
				var service = ((SFDataConnector)((SFModuleConfiguration)child.ModuleConfiguration).Connection.Provider.DataConnector);
				var data = service.Data.Body.Records.First(r => r.Id == sfoObject.Id);
				
				child.Source.sfRecord = data;
			}
			else {
				var content = new CMSListContent();
				IDictionary<string, object> config = new System.Dynamic.ExpandoObject();
				
				var propOverride = new { Name = "Query", Value = item[Settings.Z_OBJECT] as SFObject };
				var prompt = ApplicationItem.Prompt as GenericPromptLayout;
					
				// The detail prompt is cloned from the first child whose prompt is a list layout,
				// with this screen's fields. First throws if there is no such child.
				if (prompt != null) {
					var listItem = (GenericPromptLayout)ApplicationItem.Children.First(i => i.Prompt != null && i.Prompt.LocationType == LocationType.List).Prompt;
					
					var clone = new GenericPromptLayout(DWKeyValue.FromKeyValue(listItem.KeyValue), LocationType.Detail, listItem.DataContracts, listItem.Template);
					
					clone.PromptFields = prompt.PromptFields;
					
					content.Prompt = clone;
				}
				
				foreach (var prop in (System.Dynamic.ExpandoObject)item.Data) {
					if (propOverride.Name == prop.Key && propOverride.Value != null) {
						config[prop.Key] = propOverride.Value;
					}
					else {
						config[prop.Key] = prop.Value;
					}
				}
				
				content.SetProperties(config);
				
				child = new ApplicationItem(ApplicationItem) { ID = ApplicationItem.ID + "_CHILD", Source = content, Parent = ApplicationItem, Prompt = content.Prompt };
				// It opens the screen of the item's child the prompt was cloned from: the record's detail.
				child.Widget = ApplicationItem.Children.First(i => i.Prompt != null && i.Prompt.LocationType == LocationType.List).Widget;
				var source = new List<ApplicationItem>(ApplicationItem.Children);
				
				source.Add(child);
				ApplicationItem.Source.ResolveApplicationItems(source);
			}
		}
		
		void Login() 
		{
			ShowLoading();
			ResultLabel.Text = "You need to log into Salesforce before you can see any social updates.".ToUpper();
			
			salesforceServiceProvider.Login();
		}
		
		/// <summary>
		/// Loads the records with the provider's connector and shows them, a row each; the sign-in
		/// message goes once they are there.
		/// </summary>
		void Update()
		{
			var connector = SFActiveDataConnector;
			if (connector == null)
				return;
			connector.InitializeDataSource();
			ShowRowsOf(connector.DataSource);
		}
	}
}
