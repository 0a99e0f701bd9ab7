/*
 * Shows the shopping cart as a list, with an optional header, a footer showing the total, and a
 * checkout button in the navigation bar. ViewDidLoad builds the header when the "showheader"
 * setting allows it, writes the first checkout step to the statistics store and sets up the
 * button; ViewWillAppear binds the "ShoppingCart" feed and refreshes. RefreshData loads the header
 * and footer templates on its first run, then recomputes the button text and the footer total from
 * the listed rows. Checkout fills a payment provider from the configuration and the cart lines and
 * calls Pay on a background task. ClearCurrentCart empties both the global cart feed and its saved
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Foundation;
using UIKit;

using Environment;

using Pelvedor.Enums;
using Environment.Endpoints;

using StringBuilder = System.Text.StringBuilder;
using Newtonsoft.Json;
using Pelvedor.DataModel;
using System.Threading.Tasks;

namespace Pelvedor.Widgets
{
	[Preserve(AllMembers = true)]
	[WidgetAttribute("Checkout", WidgetType.Checkout)]
	internal class CHOController : TemplateBaseList<CMSListContent>
	{
		#region layout members
		/// <summary>
		/// Holds the button's text and its bar button view; UpdateCheckoutButton rewrites the text
		/// with the cart total.
		/// </summary>
		private AMAction btnCheckoutAction = new AMAction();
		/// <summary>
		/// Made on first need by ViewDidLoad, UpdateHeaderTemplate or LoadTemplates, whichever runs
		/// first.
		/// </summary>
		private LayoutTemplate headerLayout;
		/// <summary>
		/// Null until LoadTemplates runs; RefreshData uses that null to know its first run has not
		/// happened yet.
		/// </summary>
		private LayoutTemplate footerLayout;
		#endregion

		#region Application item bindings
		/// <summary>
		/// A copy of the cart taken when Checkout starts.
		/// </summary>
		private List<CMSListContent> cartContent;
		private ApplicationItem checkoutProductDetailsApplicationItem;
		private ApplicationItem checkoutManualApplicationItem;
		#endregion

		internal const string PaymentProviderProperty = "PaymentProvider";

		internal const string HeaderTemplate = "<container direction=\"vertical\" version=\"3\" margin=\"3\"><webview value=\"{appitem:headertext}\" margin=\"5\" fontsize=\"14\" textcolor=\"Body\" /></container>";
		/// <summary>
		/// Replaced by LoadTemplates with TemplateStore.CheckoutTemplate, after every " ###" in it
		/// is removed.
		/// </summary>
		string FooterTemplate = "";

		#region Constructors
		public CHOController() : base()
		{

		}

		protected CHOController(IntPtr ptr) : base(ptr)
		{
		}
		#endregion

		#region Application is loaded initially
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Settings
			this.applicationItemInstance.ApplicationId = applicationItemInstance.ApplicationIdentifier;
			this.applicationItemInstance.ProjectId = applicationItemInstance.ProjectIdentifier;
			this.ApplicationFeedId = "shoppingcart";

			// Show header layout, on by default
			if (this.applicationItemInstance.GetConfigurationSetting("showheader", "True").Equals("True", StringComparison.OrdinalIgnoreCase))
			{
				headerLayout = new LayoutTemplate(HeaderTemplate, String.Empty);

				// The header view has to exist before its Bounds can be passed to Initialize.
				if (tableViewSource.HeaderView == null)
					tableViewSource.HeaderView = new UIView();

				// Set header view
				headerLayout.Initialize(InitializeHeader, tableViewSource.HeaderView.Bounds);

				var header = headerLayout.Evaluate();
				
				// When Evaluate returns null, nothing is attached and the header stays as it was.
				if (header != null)
				{
					// Prevent default behavior in TableViewSource
					GetSource().HeaderView = null;

					headerLayout.AttachLayout(tableViewSource.HeaderView, header);
				}
			}

			var valueStore = ContentProvider.StatisticsStore;

			// Records "checkoutstep1" under "ShowCheckoutStepper" for this item.
			valueStore.Write(ApplicationItemInstance.ApplicationItemIdentifier, "ShowCheckoutStepper", "checkoutstep1");

			ConfigureNavigationItem ();
		}

		protected override void ViewDidStart ()
		{
			// Seize functionality (header handling)
			base.ViewDidStart ();
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear (animated);

			// The cart is bound and refreshed each time the screen is about to appear, so lines
			// added elsewhere show up.
			BindData();

			// Reload cart
			RefreshData ();
		}
		#endregion

		#region Item handlers
		internal override void DidSelectRow(CMSListContent item, NSIndexPath indexPath)
		{
			// Show product details when user selects a row (no actions yet)
			ShowDetails(item);
		}
		#endregion

		protected virtual PaymentProviderService PaymentProvider
		{
			// Builds a new provider on every read. The "PaymentProvider" setting, or "unknown"
			// when it is missing, is wrapped in an XML element whose attributes select the
			// provider implementation. Its configuration is taken from the project's first
			// PaymentProvider widget and installed under a production or other name, depending on
			// Constants.ProductionEnvironment. With no such widget this throws
			// NullReferenceException; First also throws when no implementation matched.
			get 
			{
				var providerName = "unknown";
				
				if (applicationItemInstance.ConfigurationAsString != null)
				{					
					var provider = applicationItemInstance.Configuration.GetSetting(PaymentProviderProperty);

					if (provider != null)
						providerName = provider;
				}

				string xml = "<paymentprovider name=\"" + providerName + "\"></paymentprovider>";

				var items = XmlHelper.ParseAttributes(xml);
				var paymentProviders = PaymentProviderServiceHelper.FindProviders(items);
				var name = string.Empty;

				if (Constants.ProductionEnvironment)
					name = "PaymentProvider:Production/Configuration";
				else
					name = "PaymentProvider:Exploitation/Configuration";

				// Sandbox/Production environment
				string[] applicationItemIdentifiers = Engine.ApplicationItemIdentifiers(applicationItemInstance.ProjectIdentifier, Pelvedor.Enums.WidgetType.PaymentProvider);

				if (applicationItemIdentifiers.Any())
				{
					string configurationAsString = Engine.ApplicationItemById(applicationItemIdentifiers[0]).ConfigurationAsString;
					
					var pp = paymentProviders.First();

					pp.Configuration = InstanceHelper.InstallConfiguration(name, configurationAsString, EncryptionProvider.GetCrypto());

					return pp;
				}
				
				throw new NullReferenceException("Pelvedor: failed to retrieve payment provider implementation");
			}
		}

		protected virtual List<CMSListContent> CartContent
		{
			get 
			{
				// Read from DataManager on every access, so each use sees the cart as it is at
				// that moment.
				return DataManager.GetFeed("ShoppingCart");
			}
		}

		internal Environment.Currency Currency
		{
			// Taken from the first cart row; First throws on an empty cart, which Checkout avoids
			// by running only when the cart has rows.
			get { return ((dynamic)DataManager.GetFeed("ShoppingCart").First ()).Currency; }
		}
		#region Event Handlers
		protected void Checkout()
		{
			cartContent = CartContent.ToList();

			// An empty cart makes Checkout do nothing.
			if (cartContent.Count > 0)
			{
				var paymentProvider = PaymentProvider;

				// Interaction is turned off while the provider's fields are set. It is turned back
				// on right after the background task is queued, not when the payment ends.
				UIApplication.SharedApplication.BeginIgnoringInteractionEvents();
				paymentProvider.ApplicationItemInstance.ProjectIdentifier = this.ApplicationItemInstance.ProjectIdentifier;
				paymentProvider.ApplicationItemInstance.ApplicationIdentifier = this.ApplicationItemInstance.ApplicationIdentifier;

				paymentProvider.Currency = Currency;
				paymentProvider.Description = ApplicationMain.Instance.StandardLinkingTexts.checkout_paymentForItemFromStoreInApp.Resolve(Constants.AppName, Constants.StoreName);
				paymentProvider.Title = "On behalf of Example Store";
				paymentProvider.Discount = 0;
				// The provider gets its own copy of the cart lines, which the background task
				// sums.
				paymentProvider.Paymethods = cartContent.ToList();

				System.Threading.Tasks.Task.Run(delegate
				{
          // Set account reference
          paymentProvider.TotalCostPrice = 0.0;
          paymentProvider.TotalSalesPrice = 0.0;
          // We need this information for the payment provider url's to execute correctly.
          var currentApplicationUser = ApplicationUser.CurrentApplicationUser;
          // Without a current user the account reference is an empty string and the email list
          // stays empty.
          var accountReference = currentApplicationUser != null ? currentApplicationUser.Identifier.ToString() : string.Empty;
          paymentProvider.AccountReference = accountReference;
          // Set email references
          var emailReferences = new List<string>();

          if (currentApplicationUser != null)
            emailReferences.Add(currentApplicationUser.Email);

          paymentProvider.EmailReferences = emailReferences;

          // Calculate costs
          foreach (var content in paymentProvider.Paymethods)
          {
            paymentProvider.TotalCostPrice += ((dynamic)content).CostPrice;
            paymentProvider.TotalSalesPrice += ((dynamic)content).SalesPrice;
          }

          // Get services from internal services context
          using (var services = ApplicationMain.Instance.Engine.GetServicesContext(ServicesContextOption.AllowUIThreadFallback))
              paymentProvider.Pay(ApplicationItemInstance.ApplicationItemIdentifier, Constants.AgendaServer + "/CHOController", services.HttpService);
				});

				UIApplication.SharedApplication.EndIgnoringInteractionEvents();
			}
		}
		#endregion

		#region Core Methods
		private void ShowDetails(CMSListContent item)
		{
			// Builds the details item from the selected line and pushes its controller, but only
			// when one could be created.
			checkoutProductDetailsApplicationItem = DetailsItemFor(item);
			dynamic checkoutDetailController = ApplicationMain.Instance.MainUserInterface.InstantiateController(checkoutProductDetailsApplicationItem);

			if (checkoutDetailController != null) 
			{
				this.NavigationController.PushViewController (checkoutDetailController, true);
			}
		}

		public override void RebindData()
		{
			// Do not listen to original method, just refresh
			RefreshData();

			// No external access
		}

		public override void RefreshData ()
		{
			// The header and footer templates are loaded on the first refresh.
			if (footerLayout == null)
				LoadTemplates();

			var manualValue ="{$url{product}p|shopping cart}";
		
			SetHeaderValue(manualValue);

			SetTitle(appDefinition.CheckoutTitle.ToString());

			// The button text and the footer total are computed from tableViewSource.ItemsSource
			// as it stands once base.RefreshData returns.
			base.RefreshData ();
			
			UpdateCheckoutButton();

			UpdateFooterTemplate();
		}

		protected void UpdateHeaderTemplate ()
		{
			if (headerLayout == null)
			{
				headerLayout = new LayoutTemplate (HeaderTemplate, String.Empty);
				
				if (tableViewSource.HeaderView == null)
					tableViewSource.HeaderView = new UIView ();
				
				// Set header view
				headerLayout.Initialize (InitializeHeader, tableViewSource.HeaderView.Bounds);
			}
			
			var header = headerLayout.Evaluate ();

			// Prevent default
			GetSource().HeaderView = null;
		
			headerLayout.AttachLayout (tableViewSource.HeaderView, header);
		}

		protected void UpdateFooterTemplate ()
		{
			if (tableViewSource.ItemsSource.Count > 0)
			{
				var cmsListContent = (dynamic)tableViewSource.ItemsSource[0];

				Environment.Currency currency = cmsListContent.Currency;

				var footerElement = footerLayout.Element;

				if (((dynamic)tableViewSource.ItemsSource [0]).Comparison)
				{
					footerElement.Attributes [LinkingKeys.Total] = "Script:Format((Sum({OrderAmount}), '{0:c}'):ParseCurrency('" + currency + "'))";
				}
				else
				{
					footerElement.Attributes [LinkingKeys.Total] = "Script:Format(((Sum({UnitSalesPrice} * {Amount}) - Sum({LineDiscount})) * (1 + " + this.applicationItemInstance.Configuration ["tax"].Cast<string> () + @"), '{0:c}'):ParseCurrency('" + currency + "'))";
				}

				footerLayout.Element = footerElement;
				
				var footer = footerLayout.Evaluate ();
				
				// Do not use bottom
				if (footer != null)
					footerLayout.AttachLayout (tableViewSource.FooterView, footer);
			}
			else
			{
				var footerAttrs = new Dictionary<string, string>();

				// For an empty cart, a new element with this fixed total text replaces the
				// template element, and the element's default attributes are filled in.
				footerAttrs[LinkingKeys.Total] = "€0,00";

				var footerElement = new LayoutElement (LayoutElement.TemplateLayoutKey, footerAttrs);
				
				// Take into account element defaults
				footerElement.CollectAttributeDefaults();
				footerLayout.Element = footerElement;

				var footer = footerLayout.Evaluate();

				if (footer != null)
					footerLayout.AttachLayout(tableViewSource.FooterView, footer);
			}
		}

		protected void LoadTemplates()
		{
			// Reads the footer template each time LoadTemplates runs, which RefreshData limits to
			// its first run.
			FooterTemplate = TemplateStore.CheckoutTemplate.Replace(" ###", String.Empty);

			if (headerLayout == null)
			{
				headerLayout = new LayoutTemplate(HeaderTemplate, String.Empty);

				if (tableViewSource.HeaderView == null)
					tableViewSource.HeaderView = new UIView();

				// Set header view
				headerLayout.Initialize(InitializeHeader, tableViewSource.HeaderView.Bounds);
			}

			footerLayout = new LayoutTemplate(FooterTemplate, string.Empty);

			// The footer view is created before UpdateFooterTemplate attaches the evaluated footer
			// to it.
			if (tableViewSource.FooterView == null)
				tableViewSource.FooterView = new UIView();

			// Set footer view
			footerLayout.Initialize(InitializeFooter);
			UpdateFooterTemplate();

			// Gives the header view bounds equal to its frame before it becomes the table's header
			// view.
			if (tableViewSource.HeaderView != null && tableViewSource.HeaderView.Bounds != tableViewSource.HeaderView.Frame)
				tableViewSource.HeaderView.Bounds = tableViewSource.HeaderView.Frame;

			if (tableViewSource.HeaderView != null)
			{
				// Prevent default
				GetSource().HeaderView = null;

				TableView.TableHeaderView = tableViewSource.HeaderView;
			}
		}

		private void UpdateCheckoutButton()
		{
			// Set body value
			if (tableViewSource.ItemsSource.Count > 0)
			{
				var cmsListContent = ((dynamic)tableViewSource.ItemsSource[0]);

				Environment.Currency currency = cmsListContent.Currency;

				decimal totalSalesPrice = 0, result=0;

				if (((dynamic)tableViewSource.ItemsSource[0]).Comparison)
				{

					totalSalesPrice = tableViewSource.ItemsSource.Cast<dynamic>().Select(p => (decimal)p.OrderAmount).Sum();
				}
				else
				{
					decimal decimalsum = 0;

					for (int i = 0; i < tableViewSource.ItemsSource.Count; i++)
					{
						dynamic product = tableViewSource.ItemsSource[i];
						result = product.UnitSalesPrice * product.Amount;
						decimalsum = decimalsum + result;
					}
					totalSalesPrice = (decimalsum * (1 + decimal.Parse(this.applicationItemInstance.Configuration["tax"].Cast<string>(), CultureInfo.InvariantCulture)));
					

				}

				// The total is rounded to two decimals and formatted as currency in
				// CultureSettings.CurrentCulture.
				btnCheckoutAction.Text = string.Format("{0} ({1:c})", WidgetLinkingText.checkout_buttonText, Math.Round(totalSalesPrice, 2).ToString("c", CultureSettings.CurrentCulture));
			}
			else
				btnCheckoutAction.Text = WidgetLinkingText.checkout_buttonText;
		}
		#endregion

		#region Element based
		private void InitializeHeader (LayoutDefinition definition)
		{
			headerLayout.Initialize (InitializeHeader, tableViewSource.HeaderView.Bounds);
		}

		private void InitializeFooter(LayoutDefinition definition)
		{
			footerLayout.Initialize(InitializeFooter);
			footerLayout.Initialize(InitializeFooter, tableViewSource.FooterView.Bounds);
		}
		#endregion

		#region Screen
		/// <summary>
		/// The source of the table: the cart's rows, bound when first asked for.
		/// </summary>
		private TableViewSource<CMSListContent, DWViewHolderCell> tableViewSource
		{
			get
			{
				// The first read of the source binds the data when no table source exists yet.
				if (currentTableSource == null)
					BindData();
				return currentTableSource;
			}
		}

		private TableViewSource<CMSListContent, DWViewHolderCell> GetSource()
		{
			return tableViewSource;
		}

		/// <summary>
		/// The list shows the cart (its feed, ApplicationFeedId).
		/// </summary>
		internal override void BindData()
		{
			// The template comes from the item's "Template" entry; with no item it is null.
			Template = ApplicationItem?["Template"];
			DataSource = CartContent;
			base.BindData();
		}

		/// <summary>
		/// The navigation shows each screen with its own buttons; the checkout's is its button.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			// The checkout button is set again each time the screen appears.
			NavigationItem.RightBarButtonItem = btnCheckoutAction.ButtonView;
		}

		/// <summary>
		/// All three properties return the same ApplicationItem under different names.
		/// </summary>
		private ApplicationItem applicationItemInstance { get { return ApplicationItem; } }
		private ApplicationItem ApplicationItemInstance { get { return ApplicationItem; } }
		private ApplicationItem appDefinition { get { return ApplicationItem; } }

		/// <summary>
		/// The item that opens a cart line's details: the InternalCheckoutDetails widget, passed
		/// the line (its Payload).
		/// </summary>
		private static ApplicationItem DetailsItemFor(CMSListContent line)
		{
			// The new item has no identifiers; the only thing tying it to the line is the payload
			// stored on it.
			var item = new ApplicationItem { Widget = "InternalCheckoutDetails", Caption = line.Name };
			item.Set(Constants.PAYLOAD_NAME, line);
			return item;
		}

		private string headerValue;

		private void SetHeaderValue(string value)
		{
			headerValue = value;
		}

		private void SetTitle(string title)
		{
			Title = title;
		}

		/// <summary>
		/// The checkout button (the total to pay) on the right of the navigation bar; it pays.
		/// </summary>
		private void ConfigureNavigationItem()
		{
			btnCheckoutAction.Action = Checkout;
			// The button shows the current Text, or the plain checkout text when Text is null; a
			// tap calls Checkout.
			btnCheckoutAction.ButtonView = new UIBarButtonItem(btnCheckoutAction.Text ?? WidgetLinkingText.checkout_buttonText, UIBarButtonItemStyle.Plain, (sender, e) => Checkout());
			NavigationItem.RightBarButtonItem = btnCheckoutAction.ButtonView;
		}
		#endregion

		internal static void ClearCurrentCart()
		{
			var cmsListContentCollection = ContextProvider.Instance("global").GetFeed("ShoppingCart");

			// The in-memory feed is cleared, then an empty dictionary is written as JSON over the
			// saved cart, so a later load also finds it empty.
			cmsListContentCollection.Clear();

			// Clear
			PersistentStore.SetValue("CMSListContent:ShoppingCart", new Dictionary<int, CMSListContent> ().ToJSONString ());
		}
	}	
}
