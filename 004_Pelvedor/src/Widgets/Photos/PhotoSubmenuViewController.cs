/*
 * A photo submenu that lists application items from GetSuitableApplicationItems, grouped by
 * CustomProps, with each row drawn as a DWDoubleListItemWithImageAndShadow. Selecting a row either
 * hands an item with a JS link type to its callback, or pushes a widget controller with parameters
 * built from the item's content. The static PreInitializeWidget stores the CMS list and several
 * presets in SaveController under ContentId plus a suffix. DidSelectRow reads the showDate preset
 * back with that same key form, so the date is passed on only after preinitialization has stored
 * it.
 */
using System;
using UIKit;
using System.Linq;
using System.Collections.Generic;
using Pelvedor.New;
using Foundation;
using CoreGraphics;

namespace Pelvedor.Widgets.Photos
{
    [Widget("foto2")]
    [Widget("foto2", 1, "Lijst")]
    [Widget("foto2", 2, "Polaroid")]
    [Widget("foto2", 3, "Slideshow")]
    [Widget("foto2", 5, "Fotolijst 3 breed")]
    class PhotoSubmenuViewController : BaseList<ApplicationItem, DWDoubleListItemWithImageAndShadow>
    {
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
			SetupDataSource();
        }

        void SetupDataSource()
        {
            ItemsSource = GetSuitableApplicationItems(Item).GroupItems(ItemGroupSource.CustomProps);
        }

        internal override void DrawCell(ApplicationItem item, UITableViewCell cell, NSIndexPath indexPath)
        {
            base.DrawCell(item, cell, indexPath);

            // The size rule matches PhotoListViewController, but HideDate is not set here, so the
            // date stays visible.
            var czTemplate = new DWDoubleListItemWithImageAndShadow(item, new CGSize(widgetSize.Width, 4 * (widgetSize.Height / 5) - 44), item.HasValue(ElementKeys.DatafieldInformatie) ? 50 : 0);
            czTemplate.ShowAdditionalInfo = false;
            cell.ContentView.AddSubview(czTemplate);
            var lj = new UITapGestureRecognizer(() => DidSelectRow(item, indexPath));
            cell.AddGestureRecognizer(lj);
        }

        internal override void DidSelectRow(ApplicationItem item, NSIndexPath indexPath)
        {
           
            // While the data manager reports the submenu limit for this controller's Item, taps
            // are ignored.
            if (dataManager.SubmenuLimitReached(Item))
            {
                return;
            }

            // Items that carry a JS link type only log the click and run the callback. No
            // controller is pushed for them.
            if (item.GetJavascriptParameters().ContainsKey(ElementKeys.CtrlJslinktype))
            {
                DWAPIClient.LogClickEventForApplicationItemWithId(item.Id);
                U.HandleCallback(item);
            }
            else
            {
                var parameters = new Dictionary<string, string>();

                parameters.Add("dataKey", "ImageUrl");

                // The cast with as yields null when the caption is not a string, and a null title
                // is still added.
                if (item.Content != null && item.Content[(int)ApplicationItemProperties.Caption] != null)
                {
                    parameters.Add("title", item.Content[(int)ApplicationItemProperties.Caption] as string);
                }

                if (item.Content != null && item.Content.Data.ContainsKey("BackgroundColor"))
                {
                    parameters.Add("BackgroundColor", item.BackgroundColor);
                }

                // The caption is taken from the nested Foto, then Gegevens dictionaries, only when
                // Foto is a dictionary and both levels hold the key.
                if(item.Content != null && item.Content.Data.ContainsKey("Foto") && item.Content.Data["Foto"] is Dictionary<string, object> && ((Dictionary<string, object>)item.Content.Data["Foto"]).ContainsKey("Gegevens") && ((Dictionary<string, object>)((Dictionary<string, object>)item.Content.Data["Foto"])["Gegevens"]).ContainsKey("Caption"))
                {
                    parameters.Add("Caption", ((Dictionary<string, object>)((Dictionary<string, object>)item.Content.Data["Foto"])["Gegevens"])["Caption"].ToString());
                }

                // Datum is added only when the preset stored under ContentId + "showDate" has
                // exactly the type StandardPreset; the GetType check excludes subclasses. The
                // value is the date text when the app setting named after this class is true, and
                // an empty string otherwise.
                if(item.Content != null && item.Content.Data.ContainsKey("Foto") && item.Content.Data["Foto"] is Dictionary<string, object> && ((Dictionary<string, object>)item.Content.Data["Foto"]).ContainsKey("Gegevens") && ((Dictionary<string, object>)((Dictionary<string, object>)item.Content.Data["Foto"])["Gegevens"]).ContainsKey("Datum"))
                {

                    var showDate = Preset.DummyPreset;

                    var tryGetPreset = SaveController.TryGetPreset(ContentId + "showDate", out showDate);
                    if (showDate != null && showDate.GetType() == typeof(StandardPreset))
                    {
                        var isTrue = Initializer.GetAppSetting<bool>(GetType().Name);

                        parameters.Add("Datum", isTrue ? ((Dictionary<string, object>)((Dictionary<string, object>)item.Content.Data["Foto"])["Gegevens"])["Datum"].ToString() : "");
                    }
                   
                }


                // An empty "New" entry is added while the current page type is
                // ApplicationContentsViewController.
                if (ThemeColoredNavigationController.CurrentPageType == typeof(ApplicationContentsViewController))
                {
                    parameters.Add("New", "");
                }

                U.PushWidgetController(NavigationController, item, parameters);
            }


        }

        /// <summary>
        /// Static and hiding the base version. The CMS list is stored under ContentId first, and
        /// each option after it under ContentId plus its own suffix.
        /// </summary>
        public static new void PreInitializeWidget(ApplicationItem item)
        {
            SaveController.SetPreset(item.ContentId, DataManager.Instance.GetCMSList(item));

            var parameters = item.GetJavascriptParameters();
            var source = item.ContentId;

            string size, display;
            List<CMSCategory> categoryList = new List<CMSCategory>();

            if (parameters.TryGetValue(ElementKeys.CtrlCategories, out display))
            {
			
				var categoriesRaw = Initializer.CmsCategories;
                foreach (var categoryId in display.Split(new[] { ',' }))
                {
                    var list = categoriesRaw.Select(x => x.Value).ToList();

                    var id = -1;
                    // When parsing fails, TryParse sets id to 0, so text that is not a number
                    // matches only a category whose Id is 0.
                    Int32.TryParse(categoryId, out id);

                    // All category lists are flattened, and the first category with a matching id
                    // wins. Ids with no match are dropped.
                    var result = list.SelectMany(x => x).FirstOrDefault(x => x.Id == id);

                    if (result != null)
                    {
                        categoryList.Add(result);
                    }
                }
            }

            // The category preset is stored only when the search-box parameter is exactly the
            // lowercase text "true".
            if (parameters.TryGetValue(ElementKeys.CtrlShowsearchbox, out size) && size == "true")
            {
                SaveController.SetPreset(source + ElementKeys.CtrlCategories, new CategoryColors(categoryList));
            }

            string hideFilters;
            if (parameters.TryGetValue("hideFilters", out hideFilters))
            {
                // Convert.ToBoolean throws FormatException for text other than true or false. The
                // same applies to the showDate and submenu values below.
                SaveController.SetPreset(source + "hideFilters", new HideFilterSettings(Convert.ToBoolean(hideFilters)));
            }

            string showDate;
            if (parameters.TryGetValue("showDate", out showDate))
            {
                SaveController.SetPreset(source + "showDate", new StandardPreset(Convert.ToBoolean(showDate)));
            }

            string submenu;
            if (parameters.TryGetValue("submenu", out submenu))
            {
                SaveController.SetPreset(source + "submenu", new StandardPreset(Convert.ToBoolean(submenu)));
            }
        }
    }
}
