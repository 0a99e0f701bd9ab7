/*
 * Shows a CMS list for several list widgets and decides what a tapped row opens.
 * PreInitializeWidget, keyed on the item's name, mostly stores a detail template in the item's
 * properties. That template is a CMSListContent whose ApplicationItem content names the widget to
 * open, with Binding values pointing into the row. HandleItemSelected reads the template back and
 * builds a child item from it, with the bindings resolved against the tapped row. It then opens a
 * URL, pushes the child, or falls back to the CMS detail screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using ObjCRuntime;
using UIKit;
using Foundation;

namespace Pelvedor.Widgets.PelveDorCMS
{
    [Preserve(AllMembers = true)]
    [Widget("Locaties")]
    [Widget("Personen")]
    [Widget("FAQ")]
    [Widget("Discografie")]
    [Widget("Producten")]
    [Widget("Link")]
    [Widget("PDF")]
    internal class CMSListController : DLController
    {
        internal const string IsTrackListArgument = "IsTrackList";
        internal const string IsCheckoutEnabledProperty = "IsCheckoutEnabled";
        internal const string DetailItemTemplate = "DetailTemplate";
        internal const string UseLocalCMSListProperty = "UseLocalCMSList";
        internal const string UseParentThemingProperty = "UseParentTheming";

        public CMSListController(IntPtr ptr) : base(ptr)
        {
        }

        protected override void ViewDidStart()
        {
            base.ViewDidStart();
        }

        public CMSListController()
        {
        }

        protected override void AMSetupControls()
        {
            dlList.KeepFirstActionButtonVisible = true;
            dlList.AlwaysBounceVertical = true;
            dlList.Cms = true;
        }

        [global::System.Reflection.Obfuscation(Exclude = true)]
        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            // Names that are not listed leave the item unchanged.
            switch (applicationItem.Name)
            {
                case WidgetIDs.Pelvedor.Discography:
                    SetupDiscography(applicationItem);
                    break;
                case WidgetIDs.Pelvedor.Faq:
                    SetupFaq(applicationItem);
                    break;
                case WidgetIDs.Pelvedor.People:
                    SetupPeople(applicationItem);
                    break;
                case WidgetIDs.Pelvedor.Locations:
                    SetupLocations(applicationItem);
                    break;
                case WidgetIDs.Pelvedor.Products:
                    SetupProducts(applicationItem);
                    break;
                case WidgetIDs.Pelvedor.Link:
                    SetupUrls(applicationItem);
                    break;
				case WidgetIDs.Pelvedor.PDFList:
                    SetupPdf(applicationItem);
					break;
			}
		}

        static void SetupDiscography(ApplicationItem applicationItem)
        {
            // FirstOrDefault can return null; the setup is then skipped.
            var topApplication = ApplicationTypeProvider.GetApp().GetApplications<ApplicationInfo>().FirstOrDefault(app => app.Controller is Pelvedor.Widgets.FlexProduct.FlexProductController);
            if (topApplication == null)
                return;
            // The flex product application's TargetApplicationItem, when present, supplies the
            // Products references for the featured albums.
            var targetApplicationItem = topApplication.VisualRoot.Properties["TargetApplicationItem"] as ApplicationItem;

            if (targetApplicationItem != null)
            {
                var itemList = new CMSList();

                var featuredAlbums = new CMSListContent();

                featuredAlbums.References.AddRange(targetApplicationItem.Properties["Products"] as References);

                itemList.Template = new CMSListContent();
                itemList.Template.Content.Add(new Content("Universal", "ApplicationItem", new ApplicationItem { Type = ApplicationItemType.WidgetType, Widget = WidgetIDs.Pelvedor.AlbumWidget, Properties = { { "IsFeatued", true } } }));

                itemList.Add(featuredAlbums);
            }
		}

		static void SetupFaq(ApplicationItem applicationItem)
		{
			var detailTemplate = new CMSListContent();
			detailTemplate.Content.Add(new Content("Universal", "OpenUrlInApp", false));
			// The web view's Url is bound to the row's Content.Universal.Answer, which
			// HandleItemSelected resolves for each tapped row.
			detailTemplate.Content.Add(new Content("Universal", "ApplicationItem", new ApplicationItem
			{
				Type = ApplicationItemType.WidgetType,
				Widget = WidgetIDs.WebKit.WebkitView,
				Name = WidgetIDs.WebKit.WebkitView,
				Properties = new Dictionary<string, object>
				{
					{ "Url", new Binding{ Path = "Content.Universal.Answer"}},
				}
			}));

			applicationItem.Properties [CMSListController.DetailItemTemplate] = detailTemplate;
		}

		static void SetupPeople(ApplicationItem applicationItem)
		{
			var detailTemplate = new CMSListContent();
			detailTemplate.Content.Add(new Content("Universal", "ApplicationItem", new ApplicationItem
			{
				Type = ApplicationItemType.WidgetType,
				Widget = WidgetIDs.Pelvedor.ArtistPageWidget,
			}));

			// An ApplicationItem already stored under DetailTemplate gets the DefaultIphone item
			// template and is added after the artist page entry. HandleItemSelected uses only the
			// first ApplicationItem content, so the artist page is what opens.
			if(applicationItem.Properties.ContainsKey(CMSListController.DetailItemTemplate) && applicationItem.Properties[CMSListController.DetailItemTemplate] is ApplicationItem)
			{
				((ApplicationItem)applicationItem.Properties[CMSListController.DetailItemTemplate]).Properties[DLController.ItemTemplateProperty] = "DefaultIphone";
				detailTemplate.Content.Add(new Content("Universal", "ApplicationItem",(ApplicationItem)applicationItem.Properties[CMSListController.DetailItemTemplate]));
			}

			// The property is overwritten with the new template, so a second call finds a
			// CMSListContent and skips the branch above.
			applicationItem.Properties [CMSListController.DetailItemTemplate] = detailTemplate;
		}
			
		static void SetupLocations(ApplicationItem applicationItem)
		{
			applicationItem.Properties [CMSListController.UseParentThemingProperty] = true;

			var detailTemplate = new CMSListContent();
			detailTemplate.Content.Add(new Content("Universal", "ApplicationItem", new ApplicationItem
			{ 
				Type = ApplicationItemType.WidgetType,
				Widget = WidgetIDs.Widget.EventWidget,
			}));

			var directionsApp = new ApplicationItem() { Type = ApplicationItemType.URLScheme };

			// The template holds two choices joined by '|', each taking {0} as start and {1} as
			// destination. OpenUrl fills {0} with an empty string and {1} with the escaped
			// address, then opens the first choice the device can handle.
			var urlTemplate = "";

			//Google Maps
			urlTemplate += "comgooglemaps://?saddr={0}&daddr={1}&directionsmode=driving";

			//Maps
			urlTemplate += "|http://maps.apple.com/?saddr={0}&daddr={1}";

			// The URL is bound to the row's address, so each location is its own destination.
			directionsApp.Properties [URLSchemeWidget.UrlProperty] = new Binding("Content.Universal.Address");
			directionsApp.Properties [URLSchemeWidget.UrlTemplateProperty] = urlTemplate;

			detailTemplate.Content.Add(new Content("Universal", "DirectionsApp", directionsApp));
			// This literal matches DetailItemTemplate's value, so HandleItemSelected finds the
			// template.
			applicationItem.Properties ["DetailTemplate"] = detailTemplate;
		}

		static void SetupProducts(ApplicationItem applicationItem)
		{
		}

		static void SetupUrls(ApplicationItem applicationItem)
		{
			var detailTemplate = new CMSListContent();
			// An item of the URLScheme type is opened through OpenUrl with the row's URL rather
			// than pushed as a screen.
			detailTemplate.Content.Add(new Content("Universal", "ApplicationItem", new ApplicationItem
			{
				Type = ApplicationItemType.URLScheme,
				Widget = "AM_URLSCHEME_V2",
                Properties = new Dictionary<string, object>
                {
					{ URLSchemeWidget.UrlProperty, new Binding("Content.Universal.URL")}
				}
			}));

			applicationItem.Properties [CMSListController.DetailItemTemplate] = detailTemplate;
		}

		static void SetupPdf(ApplicationItem applicationItem)
		{
			var detailTemplate = new CMSListContent();
			detailTemplate.Content.Add(new Content("Universal", "ApplicationItem", new ApplicationItem
			{
				Type = ApplicationItemType.WidgetType,
				Widget = WidgetIDs.Pelvedor.PdfViewWidget
			}));

			applicationItem.Properties [CMSListController.DetailItemTemplate] = detailTemplate;
		}

		/// <summary>
		/// A row opens the item of the list's detail template (set up by PreInitializeWidget for
		/// the list's kind), with the row's values in its bindings; an item of the URLScheme type
		/// opens its URL. Without such a template, or when its widget is not available here, the
		/// row opens its own fields.
		/// </summary>
		protected override void HandleItemSelected(CMSListContent selectedItem, ArgumentStore arguments, bool animated)
		{
			object value;
			// A missing key, or a value that is not a CMSListContent (such as an ApplicationItem
			// left under the key), counts as having no template.
			var template = Item.Properties.TryGetValue(CMSListController.DetailItemTemplate, out value) ? value as CMSListContent : null;
			var detail = template == null || selectedItem == null ? null : template.Content.OfType<Content>()
				.Where(content => content.Key == "ApplicationItem").Select(content => content.Value).OfType<ApplicationItem>().FirstOrDefault();
			if (detail == null)
			{
				ShowDetail(selectedItem, animated);
				return;
			}

			// The child takes its name, type and widget from the template item. It gets a new id,
			// the list item as parent and the tapped row as data object, and the row alone becomes
			// its data source.
			var item = new ApplicationItem(Guid.NewGuid(), selectedItem.Name, Item.Id)
			{
				Name = detail.Name ?? selectedItem.Name,
				Type = detail.Type,
				Widget = detail.Widget,
				Visible = true,
				Parent = Item,
				DataObject = selectedItem,
			};
			item.SetStyle(Item.Style);
			item.DataSource = new Pelvedor.Widgets.DataList.DLDataContainer(null, item) { DataObject = new CMSList { selectedItem } };
			foreach (var property in detail.Properties)
			{
				var binding = property.Value as Binding;
				// Binding values are resolved against the tapped row, and other values are copied
				// as they are. String results are also set through SetProperty; for example, the
				// FAQ Url becomes the row's Answer text.
				var bound = binding != null ? binding.GetValue(selectedItem) : property.Value;
				item.Properties[property.Key] = bound;
				if (bound is string)
					item.SetProperty(property.Key, bound);
			}

			if (item.Type == ApplicationItemType.URLScheme)
			{
				OpenUrl(item);
				return;
			}
			// A widget with no controller type in this app falls back to the row's own fields.
			if (item.ControllerType == null)
			{
				ShowDetail(selectedItem, animated);
				return;
			}

			// The tapped row is written into the passed argument store under CurrentItemArgument,
			// then every argument is copied into a fresh dictionary on the child.
			arguments[WidgetBase.CurrentItemArgument] = selectedItem;
			item.Arguments = new Dictionary<string, object>();
			foreach (var argument in arguments)
			{
				item.Arguments[argument.Key] = argument.Value;
			}
			ShowChild(item, animated);
		}

		/// <summary>
		/// Opens the row's fields in the CMS detail screen, among the list's rows; a row the list
		/// does not know (or none) opens the list's own way.
		/// </summary>
		void ShowDetail(CMSListContent selectedItem, bool animated)
		{
			if (selectedItem == null)
			{
				// With no row, the list's base handling runs with the settings' arguments.
				base.HandleItemSelected(selectedItem, Settings.Arguments, animated);
				return;
			}
			PushViewControllerDW(new CMSDetailViewController(selectedItem, CurrentDataSource), animated, null, Item);
		}

		/// <summary>
		/// The rows the list shows, which its detail screen steps through.
		/// </summary>
		internal List<CMSListContent> CurrentDataSource
		{
			// A new list on each read, so the detail screen gets the rows visible at that moment.
			get { return Settings.VisibleData.ToList(); }
		}

		/// <summary>
		/// Opens the item's URL; with a URL template ('|' between the choices, {0} the start and
		/// {1} the URL) the first choice an app can open.
		/// </summary>
		static void OpenUrl(ApplicationItem item)
		{
			// Returns with nothing opened when the item has no URL.
			var url = item[URLSchemeWidget.UrlProperty];
			if (string.IsNullOrEmpty(url))
				return;
			var urlTemplate = item[URLSchemeWidget.UrlTemplateProperty];
			var choices = string.IsNullOrEmpty(urlTemplate)
				? new[] { url }
				: urlTemplate.Split('|').Select(choice => string.Format(choice, string.Empty, Uri.EscapeDataString(url))).ToArray();
			var application = UIApplication.SharedApplication;
			// The first choice that parses and that some app can open is used. Otherwise the last
			// choice is still tried, and the warning shows only when that too fails or does not
			// parse.
			var target = choices.Select(NSUrl.FromString).FirstOrDefault(choice => choice != null && application.CanOpenUrl(choice))
				?? NSUrl.FromString(choices.Last());
			if (target == null || !application.OpenUrl(target))
				UserMessage.ShowWarning(@"Pelvedor", @"'" + url + @"' cannot be opened.");
		}
    }
}
