using System;
using System.Collections.Generic;
using System.Linq;

using Pelvedor.DataModel;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// The settings a DataList and its controls share: read from the application item's
    /// properties, with the rows the list shows in Data.
    /// </summary>
    internal class DLSettings
    {
        internal DLSettings(ApplicationItem item)
        {
            Item = item;
            Arguments = new ArgumentStore();
            Animation = AnimationType.Push;
            WebServices = new List<AMWebservice>();
            if (item == null)
                return;
            // The item's web services, or for a menu entry that names a page, that page's.
            var page = item.DataSources != null && item.DataSources.Count > 0 ? item : PageOf(item);
            if (page != null && page.DataSources != null)
                WebServices.AddRange(page.DataSources.Select(source => new AMWebservice(source)));
            // Else the web service the item's widget set up for it (a video list's).
            var widgetWebService = item.GetData("WebService") as AMWebservice;
            if (WebServices.Count == 0 && widgetWebService != null)
                WebServices.Add(widgetWebService);

            IsSearchEnabled = IsTrue(item["IsSearchEnabled"], false);
            ShowParentItemInHeader = IsTrue(item[DLController.ShowParentItemInHeaderProperty], false);
            SkipListWithOneItem = IsTrue(item[DLController.SkipListWithOneItemProperty], false);
            Favorites = IsTrue(item[WidgetBase.AllowFavoritesProperty], false);
            EmptyText = item[DLController.EmptyViewTextProperty];
            SearchPlaceholder = item["SearchPlaceholder"];
            SearchFields = item[DLController.SearchFieldsProperty];
            SearchLookupFields = item[DLController.SearchLookupFieldsProperty];
            SortFields = item[DLController.SortFieldsProperty];

            Environment.DataListView defaultView;
            DefaultView = DataListView.FromName(Enum.TryParse(item[DLController.DefaultViewProperty] ?? "", true, out defaultView) ? defaultView : Environment.DataListView.List);

            Data = LoadData(item);
        }

        internal ApplicationItem Item { get; private set; }

        /// <summary>
        /// The rows of the list: the records of the item's lists, else one row per child item of
        /// the page.
        /// </summary>
        internal IList<CMSListContent> Data { get; set; }

        internal object DataSource
        {
            get { return Data; }
        }

        internal AMWebservice WebService
        {
            get { return WebServices.FirstOrDefault(); }
        }

        internal List<AMWebservice> WebServices { get; private set; }

        internal DataListView DefaultView { get; set; }

        internal bool Favorites { get; set; }

        internal bool IsJustOneItemEnabled { get; set; }

        internal bool IsSearchEnabled { get; set; }

        internal bool ShowParentItemInHeader { get; set; }

        internal bool SkipListWithOneItem { get; set; }

        internal string EmptyText { get; set; }

        internal string SearchPlaceholder { get; set; }

        internal string SearchFields { get; set; }

        internal string SearchLookupFields { get; set; }

        internal string SortFields { get; set; }

        internal ArgumentStore Arguments { get; set; }

        internal AnimationType Animation { get; set; }

        internal LayoutTemplate HeaderLayoutTemplate { get; set; }

        internal object Splitview { get; set; }

        static bool IsTrue(string value, bool defaultValue)
        {
            bool result;
            if (value == "1" || value == "0")
                return value == "1";
            return Boolean.TryParse(value, out result) ? result : defaultValue;
        }

        internal static IList<CMSListContent> LoadData(ApplicationItem item)
        {
            var rows = new List<CMSListContent>();
            if (item.Lists != null)
            {
                foreach (var list in item.Lists)
                {
                    rows.AddRange(list.Where(c => c != null));
                }
            }
            var children = ItemsOf(item);
            if (rows.Count == 0 && children != null)
            {
                int order = 0;
                foreach (var child in children.Where(c => c.Visible))
                {
                    var row = new CMSListContent();
                    row.Name = child.Caption ?? child.Name;
                    row.Description = child.Description;
                    row.Order = order++;
                    row.ImageId = child.Image;
                    row["ItemName"] = child.Name;
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// The items the list shows: the item's own children, or, for a menu entry that names a
        /// page, the items of that page.
        /// </summary>
        internal static List<ApplicationItem> ItemsOf(ApplicationItem item)
        {
            if (item.Children != null && item.Children.Count > 0)
                return item.Children;
            var page = PageOf(item);
            return page != null ? page.Children : item.Children;
        }

        /// <summary>
        /// The page a menu entry names (another item of the same name); null when there is none.
        /// </summary>
        static ApplicationItem PageOf(ApplicationItem item)
        {
            var application = item.ApplicationInfo ?? ApplicationInfo.Current ?? Services.ContextService.Context.GetApplicationOrNull();
            var pages = application != null ? application.Pages : null;
            return pages != null ? pages.FirstOrDefault(p => p != item && p.Name == item.Name) : null;
        }

        static bool IsViewEnabled(ApplicationItem item, string key, bool defaultValue)
        {
            return item != null && IsTrue(item[key], defaultValue);
        }

        internal static bool IsListViewEnabled(ApplicationItem item)
        {
            return IsViewEnabled(item, Environment.PropertyDefinitions.Constants.DataListIsListViewEnabled, true);
        }

        internal static bool IsCoverFlowViewEnabled(ApplicationItem item)
        {
            return IsViewEnabled(item, Environment.PropertyDefinitions.Constants.DataListIsCoverflowViewEnabled, false);
        }

        internal static bool IsMapViewEnabled(ApplicationItem item)
        {
            return IsViewEnabled(item, Environment.PropertyDefinitions.Constants.DataListIsMapViewEnabled, false);
        }

        internal static bool IsCalendarViewEnabled(ApplicationItem item)
        {
            return IsViewEnabled(item, Environment.PropertyDefinitions.Constants.DataListIsCalendarViewEnabled, false);
        }

        internal static bool IsGraphViewEnabled(ApplicationItem item)
        {
            return IsViewEnabled(item, Environment.PropertyDefinitions.Constants.DataListIsChartViewEnabled, false);
        }

        internal static bool IsJavascriptViewEnabled(ApplicationItem item)
        {
            return IsViewEnabled(item, Environment.PropertyDefinitions.Constants.DatalistIsJavascriptViewEnabled, false);
        }

        internal static bool IsSearchInputFieldsEnabled(ApplicationItem item)
        {
            return IsViewEnabled(item, "IsSearchInputFieldsEnabled", false) && GetSearchInputParameters(item).Count > 0;
        }

        internal static List<WSInputParameter> GetSearchInputParameters(ApplicationItem item)
        {
            return item.ListAuthorizationParameter.Where(p => p.InputParameterKind == InputParameterKind.ContentParameter).ToList();
        }

        internal static string GetGroupFieldTitle(ApplicationItem item)
        {
            return item == null ? null : item[DLController.HeaderFieldProperty];
        }

        internal static string GetIndexField(ApplicationItem item)
        {
            return item == null ? null : item[DLController.IndexFieldProperty];
        }

        internal static string GetDistinctField(ApplicationItem item)
        {
            return item == null ? null : item[DLController.DistinctFieldProperty];
        }

        internal static string GetSortField(ApplicationItem item)
        {
            return item == null ? null : item[DLController.SortFieldsProperty];
        }

        /// <summary>
        /// The child item of the list's page that a row stands for, found by the name the row
        /// was made from.
        /// </summary>
        internal static bool TryGetItem(ApplicationItem owner, CMSListContent row, out ApplicationItem item)
        {
            item = null;
            var children = owner == null ? null : ItemsOf(owner);
            if (children == null || row == null)
                return false;
            var name = row["ItemName"] as string;
            item = children.FirstOrDefault(c => c.Name == name);
            return item != null;
        }

        /// <summary>
        /// Search on the web service: the search text is sent as its input parameter.
        /// </summary>
        internal bool IsJsonSearchOnCurrentAppEnabled
        {
            get { return WebService != null && WebService.SearchEnabled; }
        }

        internal const string SearchInputParameter = "a";

        string activeInputParameter;

        /// <summary>
        /// The search text: sent to the web service when there is one, and used to filter the rows.
        /// "*" or an empty text means every row.
        /// </summary>
        internal string ActiveInputParameter
        {
            get { return activeInputParameter; }
            set
            {
                activeInputParameter = value;
                if (WebService != null)
                {
                    WebService[SearchInputParameter] = value;
                }
            }
        }

        /// <summary>
        /// The rows that match the search text on name or description.
        /// </summary>
        internal IList<CMSListContent> VisibleData
        {
            get
            {
                if (Data == null || String.IsNullOrWhiteSpace(activeInputParameter) || activeInputParameter == "*")
                    return Data;
                return Data.Where(r => Contains(r.Name, activeInputParameter) || Contains(r.Description, activeInputParameter)).ToList();
            }
        }

        static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The item's property under the key as a T (enums by name or number), or default(T) when
        /// it is missing or does not convert.
        /// </summary>
        internal T GetValueOrDefault<T>(string key)
        {
            var value = Item == null ? null : Item[key];
            if (value == null)
                return default(T);
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum)
                    return (T)Enum.Parse(type, value, true);
                return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return default(T);
            }
            catch (ArgumentException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Whether the list marks the row chosen.
        /// </summary>
        internal bool SelectionColumn { get; set; }
    }
}
