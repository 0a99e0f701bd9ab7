/*
 * A table of rows from which the user picks a value for a lookup, with a search bar that filters
 * the page's list. A search change builds a filter, either a relation filter through a list
 * related to the page's model path or a Name-contains field filter, and SetupFieldFilter makes it
 * the page context's filter. Picking a row writes the row and its lookup field value into
 * LookupFor and clears the page filter. It then queues a navigation back with the row and sets the
 * filter again for the picked value.
 */
using System;
using System.Collections.Generic;
using UIKit;
using Foundation;
using CoreGraphics;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.Services.IOS;

namespace Pelvedor
{
    internal class LookupFilterSubController : TemplateBaseList<CMSListContent>
    {
        /// <summary>
        /// A copy of the rows as loaded, taken after the optional sort.
        /// </summary>
        List<CMSListContent> orignialData;

        DWSearchBar searchBar;
        /// <summary>
        /// The last filter built by a search; SetupFieldFilter acts according to its type and does
        /// nothing while it is null.
        /// </summary>
        IAMFilter filter;

        AMFieldFilter fieldFilter;
        AMRelationFilter relationFilter;
        AMFilter multiFilter;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            //Sort Enumerable
            if (this.DataContext != null && this.DataContext.OwnListDefinition.InitialSort != null) {
                // The list's InitialSort is applied here only when the page is bound to a
                // connected filter.
                if (this.PageDataContext.BindingTo != null && this.PageDataContext.BindingTo.ConnectedFilter != null) {
                    // we sort it ourselves
                    this.DataContext.OrderByMany(this.DataContext.OwnListDefinition.InitialSort);
                }
            }

            orignialData = new List<CMSListContent>(this.DataContext);

            searchBar = new DWSearchBar();
            searchBar.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
            searchBar.InputView.Placeholder = LocalizedStrings.Instance.GetString("CMS.SEARCH");
            searchBar.InputView.ReturnKeyType = UIReturnKeyType.Search;
            searchBar.ClearVisible = true;

            TableView.TableHeaderView = searchBar;

            // Nothing is built, and no filter is set up, unless the page list's model path has at
            // least three characters.
            searchBar.SearchChanged += delegate(object sender, EventArgs e) {
                searchBar.HideDim();

                string path = this.PageDataContext.OwnListDefinition.DataBinding.ModelPath;
                if (!String.IsNullOrEmpty(path) && path.Length >= 3) {
                    var list = this.PageDataContext.ParentPage.ApplicationItem.Lists.Find(lst => lst.Name == path);
                    // A list named after the path whose own model path has at least three
                    // characters leads to a relation filter; otherwise the search matches the Name
                    // field, ignoring case.
                    if (list != null && list.DataBinding != null && list.DataBinding.ModelPath.Length >= 3) {
                        var aList = this.PageDataContext.ParentPage.ApplicationItem.Lists;

                        // Pairs each list on the same model path with those of its List-type
                        // fields that point at the list the page is bound to.
                        var fKeys = from lst in aList
                        where lst.DataBinding != null && lst.DataBinding.ModelPath == path
                        from dField in lst.Fields
                        where dField != null && dField.Template.Type == DataField.DataFieldType.List
                        from dFieldList in dField.Lists
                        where dFieldList == this.PageDataContext.BindingTo.ConnectedList
                        select new {
                            Field = dField,
                            List = lst,
                            ForeignList = this.PageDataContext.BindingTo.ConnectedList,
                        };

                        foreach (var fKey in fKeys) {
                            var subFilter = fKey.List.Filters.ParseFilterFor(fKey.List.OwnDataConnector)
                            .GetFilter(searchBar.RawText);
                            // Building the relation filter computes the ids of the related rows
                            // that pass that list's filter for the raw search text.
                            relationFilter = new AMRelationFilter(new AMForeignKey(fKey.ForeignList, fKey.Field), subFilter);
                        }

                        // this is just an empty string filter, to remove the old filter; the relation
                        // filter of the search goes in it
                        this.filter = fKeys.FirstOrDefault().List.Filters.ParseFilterFor(fKeys.FirstOrDefault().List.OwnDataConnector)
                            .GetFilter("");
                        ((AMFilter)this.filter).Add(relationFilter);
                    } else {
                        this.filter = new AMFieldFilter("Name", AMFilter.Operator.Contains, searchBar.RawText);
                    }
                    this.SetupFieldFilter();
                }
            };
        }

        protected override void ViewDidStart()
        {
            base.ViewDidStart();
            // Starts the table scrolled 44 points down, past the top of the table where the search
            // bar header sits.
            this.TableView.SetContentOffset(new CGPoint(0, 44), false);
        }

        internal override void DrawCell(CMSListContent item, UIKit.UITableViewCell cell, NSIndexPath indexPath)
        {
            cell.BackgroundColor = UIColor.White;

            // With a white selected background, a tapped row shows no highlight colour.
            UIView selectedBackgroundView = new UIView(cell.Bounds);
            selectedBackgroundView.BackgroundColor = UIColor.White ;
            cell.SelectedBackgroundView = selectedBackgroundView;

            cell.TextLabel.Text = item[this.LookupField.Name]?.ToString();
        }

        internal override void DidSelectRow(CMSListContent item, NSIndexPath indexPath)
        {
            var cell = this.TableView.CellAt(indexPath);

            // Picking the value that is already set shows a notice and returns before any
            // navigation or filter change.
            if (item[this.LookupField.Name].Equals(this.LookupFor.Text)) {
                new DWNotificationView.Builder()
                .SetText(LocalizedStrings.Instance.GetString("AT_LEAST_ONE_REQUIRED"))
                .SetColor(DWNotificationView.DWNotificationViewColor.Orange)
                .Build()
                .Show(3);
                return;
            }

            // Navigation back starts first. SelectFilterItem then sets LookupFor and queues a
            // second navigation carrying the row, and SetupFieldFilter, which runs after it,
            // builds the filter for the value just picked.
            this.PageDataContext.NavigateBack(null);

            SelectFilterItem(item);

            this.SetupFieldFilter();
        }

        void SetupFieldFilter()
        {
            // AMFilter is tested first. A field filter becomes the page list's parsed filter with
            // an Equals condition on the lookup field for the current LookupFor text. A relation
            // filter is rebuilt over the same relation with the page list's parsed filter. Each
            // branch then binds LookupFor's text to the page context.
            if (filter is AMFilter) {
                PageDataContext.Filter = filter as AMFilter;
                BindToEvent(PageDataContext.Filter, (events, data) => {
                    events.LookupFor = data.X.Text;
                }, X: this.LookupFor);
            } else if (filter is AMFieldFilter) {
                PageDataContext.Filter = this.PageDataContext.OwnListDefinition.Filters.ParseFilterFor(this.PageDataContext.OwnListDefinition.OwnDataConnector)
                    .AppendField(this.LookupField.Name, AMFilter.Operator.Equals, this.LookupFor.Text)
                    .GetFilter(this.LookupFor.Text);
                BindToEvent(PageDataContext.Filter, (events, data) => {
                    events.LookupFor = data.X.Text;
                }, X: this.LookupFor);
            } else if (filter is AMRelationFilter) {
                PageDataContext.Filter = new AMRelationFilter(((AMRelationFilter)filter).Relation,
                    PageDataContext.OwnListDefinition.Filters.ParseFilterFor(PageDataContext.OwnListDefinition.OwnDataConnector)
                    .GetFilter(this.LookupFor.Text)
                );
                BindToEvent(PageDataContext.Filter, (events, data) => {
                    events.LookupFor = data.X.Text;
                }, X: this.LookupFor);
            }
        }

        void SelectFilterItem(CMSListContent item)
        {
            // this item is new
            this.LookupFor.AttributeText = null;
            // The text must be set before SetupFieldFilter runs, because its Equals condition
            // reads LookupFor.Text.
            this.LookupFor.Text = item[this.LookupField.Name];

            this.LookupFor.RootContent = item;

            // The page filter is cleared here and set again afterwards by SetupFieldFilter in
            // DidSelectRow.
            this.PageDataContext.Filter = null;
            this.BubbleOneTime(() => {
                this.PageDataContext.NavigateBack(data: item);
            });
        }

        /// <summary>
        /// The rows of the list the value is looked up in.
        /// </summary>
        internal ListDataContext DataContext { get; set; }

        /// <summary>
        /// The list context of the page: its filter and the list it is connected to.
        /// </summary>
        internal ListDataContext PageDataContext { get; set; }

        /// <summary>
        /// The value looked up: the text shown for it and the row it was picked from.
        /// </summary>
        internal LookupValue LookupFor { get; set; }

        /// <summary>
        /// The field of the rows whose value is picked.
        /// </summary>
        internal AMDataField LookupField { get; set; }

        /// <summary>
        /// Binds the filter to X: with a filter set, the page's list context gets from X what the
        /// handler gives it.
        /// </summary>
        void BindToEvent<TX>(IAMFilter filter, Action<ListDataContext, FilterBinding<TX>> handler, TX X)
        {
            if (filter == null || PageDataContext == null)
                return;
            handler(PageDataContext, new FilterBinding<TX> { Filter = filter, X = X });
        }

        /// <summary>
        /// Runs the action once, after what the main loop is doing now.
        /// </summary>
        void BubbleOneTime(System.Action action)
        {
            // Queues the action and returns at once, so the navigation runs only after the current
            // call, including SetupFieldFilter, has finished.
            BeginInvokeOnMainThread(action);
        }
    }
}
