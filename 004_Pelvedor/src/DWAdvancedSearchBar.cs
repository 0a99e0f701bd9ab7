/*
 * A search bar that turns the typed phrase into filters on a connected list of rows. Each edit,
 * once ConnectedFilter is set, runs InternalDoUpdate. That method drops And groups led by an
 * OwnIndex field filter, picks a filter for the phrase and passes it to SetFilter. SetFilter
 * clears older complex and timestamp filters before adding the new filter and the connector's time
 * and online filters. When other lists point at the connected list through list fields,
 * SetupAdvancedSearch adds one relation filter per such field plus a Name filter, so the phrase
 * can also match rows through their related rows. Setting Value resets the advanced filter and
 * needs ConnectedFilter to be set first.
 */
using System;
using UIKit;
using ObjCRuntime;
using CoreGraphics;
using System.Linq;
using Pelvedor.DataModel;
using System.Drawing;

namespace Pelvedor
{
    internal class DWAdvancedSearchBar : DWSearchBar, ILayoutTemplateControl
    {
        AMFilter liveFilter;
        /// <summary>
        /// The group the phrase filters are built in; whether it has children decides which search
        /// path InternalDoUpdate takes.
        /// </summary>
        AMFilter advancedFilter;

        /// <summary>
        /// An empty Or group that private_ResetValue places first in advancedFilter.
        /// </summary>
        AMFilter mainFilter;
        /// <summary>
        /// The phrase of the last search of two or more characters; null after a shorter one.
        /// </summary>
        string lastSearchPhrase;

        IControlDataBinding binding;
        object currentValue;

        /// <summary>
        /// How the Name filter of an advanced search compares: the name contains the phrase.
        /// </summary>
        AMFilter.Operator filterType = AMFilter.Operator.Contains;

        /// <summary>
        /// The field where the search phrase is typed.
        /// </summary>
        DWTextField searchBar;

        /// <summary>
        /// Shown when the connected list has related lists that the search also looks in.
        /// </summary>
        internal UIImageView IndicatorView { get; private set; }

        /// <summary>
        /// The rows the search filters; null until the bar is connected to a list.
        /// </summary>
        internal ListDataContext ConnectedFilter { get; set; }

        public AMSize? DeclaredSize { get; set; }

        /// <summary>
        /// The search field fills the bar and the indicator sits at its right end; typing a phrase
        /// of two characters or more searches.
        /// </summary>
        public DWAdvancedSearchBar()
        {
            // The width comes from the frame at construction time; LayoutSubviews sets the real
            // size later.
            searchBar = new DWTextField(new CGRect(0, 0, Frame.Width, 31));
            searchBar.BorderStyle = UITextBorderStyle.RoundedRect;
            searchBar.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
            // A null text is passed on as empty text, and edits made before ConnectedFilter is set
            // are ignored.
            searchBar.EditingChanged += (sender, e) => {
                if (ConnectedFilter != null)
                    DoUpdate(searchBar.Text ?? string.Empty);
            };
            AddSubview(searchBar);
            IndicatorView = new UIImageView(new CGRect(0, 0, 20, 20)) { Hidden = true };
            AddSubview(IndicatorView);
            UserInteractionEnabled = true;
        }

        /// <summary>
        /// The hint shown in the empty search field.
        /// </summary>
        internal string Placeholder
        {
            get { return searchBar.Placeholder; }
            set { searchBar.Placeholder = value; }
        }

        void SetupAdvancedSearch()
        {
            // Filters are added only when the connected list's model path has at least three
            // characters, a list is named after that path, and that list's own model path also has
            // three or more; otherwise the indicator is hidden and nothing is added.
            string path = ConnectedFilter.OwnListDefinition.DataBinding.ModelPath;
            if (!String.IsNullOrEmpty(path) && path.Length >= 3) {
                var list = this.ConnectedFilter.ParentPage.ApplicationItem.Lists.Find(lst => lst.Name == path);
                if (list != null && list.DataBinding != null && list.DataBinding.ModelPath.Length >= 3) {
                    var aList = this.ConnectedFilter.ParentPage.ApplicationItem.Lists;

                    // Each pair of a list bound to the same model path and one of its List-type
                    // fields that points at the connected list becomes one relation.
                    var fKeys = from lst in aList
                    where lst.DataBinding != null && lst.DataBinding.ModelPath == path
                    from dField in lst.Fields
                    where dField != null && dField.Template.Type == DataField.DataFieldType.List
                    from dFieldList in dField.Lists
                    where dFieldList == ConnectedFilter.OwnListDefinition
                    select new {
                        Field = dField,
                        List = lst,
                    };
                    // foreach relation filter

                    foreach (var fKey in fKeys) {
                        // The related list's own filter for the current phrase selects the related
                        // rows. The relation filter computes their ids while it is being built, so
                        // searchBar.Text must already hold the phrase.
                        var subFilter = fKey.List.Filters.ParseFilterFor(fKey.List.OwnDataConnector)
                            .GetFilter(this.searchBar.Text);
                        var relationFilter = new AMRelationFilter(new AMForeignKey(ConnectedFilter.OwnListDefinition, fKey.Field), subFilter);
                        advancedFilter.Add(relationFilter);
                    }

                    // add to last for easyness
                    advancedFilter.Add(new AMFieldFilter(ConnectedFilter.OwnListDefinition, "Name", filterType, this.searchBar.Text));

                    this.IndicatorView.Hidden = false;
                } else {
                    this.IndicatorView.Hidden = true;
                }
            } else {
                this.IndicatorView.Hidden = true;
            }
        }

        /// <summary>
        /// Copies the children into a new Or group on the same list, so a row passes when any
        /// relation or Name filter accepts it. AddRange shares the child filters instead of copying
        /// them, and an advanced filter with no children leaves the connected filter unchanged.
        /// </summary>
        public void StartAdvancedFilter (object sender, EventArgs e)
        {
            if (this.advancedFilter.Count > 0) {
                var newFilter = new AMFilter(this.advancedFilter.ListDefinition, AMFilter.LogicOperator.Or);
                newFilter.AddRange(this.advancedFilter);

                ConnectedFilter.Filter = newFilter;
            }
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            // A zero height falls back to 31. The 20 by 20 indicator sits 4 points in from the
            // right edge and is centred vertically, at y 5.5 for a height of 31.
            searchBar.Frame = new CGRect(0, 0, Bounds.Width, Bounds.Height > 0 ? Bounds.Height : 31);
            IndicatorView.Frame = new CGRect(Bounds.Width - 24, (searchBar.Frame.Height - 20) / 2, 20, 20);
        }

        public AMFilter AdvancedFilter {
            get {
                // Each read builds a new Or group over the live and advanced filters.
                return new AMFilter(this.ConnectedFilter.OwnListDefinition, AMFilter.LogicOperator.Or) {
                    liveFilter,
                    advancedFilter
                };
            }
        }

        protected override void DoUpdate(string text)
        {
            this.InternalDoUpdate(text);
        }

        protected void InternalDoUpdate(string text)
        {
            DataController.AppCache<CMSList>().IncrementTimeDiff(ConnectedFilter.OwnListDefinition.ParentPage.ApplicationItem, ConnectedFilter.OwnListDefinition);

            // Phrases shorter than two characters clear the last phrase and take the plain path at
            // the end.
            if (text.Length < 2) {
                lastSearchPhrase = null;
            }
            
            // remove not-valid filter
            this.ConnectedFilter.Filters.RemoveAll(filter => 
            {
                // Only And groups whose first child is a field filter on OwnIndex are removed; the
                // IsEmpty check already excludes a group with no children.
                if (filter is AMFilter && !filter.IsEmpty && ((AMFilter)filter).BoolOperator == AMFilter.LogicOperator.And) {
                    if (((AMFilter)filter).Count > 0 && ((AMFilter)filter)[0] is AMFieldFilter && ((AMFieldFilter)((AMFilter)filter)[0]).FieldName == "OwnIndex") {
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            });

            // if there is some valid text
            if (text.Length > 1)
            {
                lastSearchPhrase = text;

                // When connectors are in use or the advanced filter has children, the phrase goes
                // to the advanced or parsed filter; otherwise the live filter is used.
                if (this.ConnectedFilter.ParentPage.ApplicationItem.UsesConnectors || this.advancedFilter.Count > 0) {
                    //search local data
                    this.searchBar.Text = text;

                    // The setup runs again only when at least one relation or Name filter was
                    // removed, so an advanced filter passed in through Value without them is used
                    // as it is.
                    if (this.advancedFilter.Count > 0)
                    {
                        // The relation and Name filters of the setup are built again for the typed
                        // phrase.
                        if (this.advancedFilter.RemoveAll(filter => filter is AMRelationFilter || (filter as AMFieldFilter)?.FieldName == "Name") > 0)
                            SetupAdvancedSearch();
                        SetFilter(text, this.advancedFilter);
                    } else {
                        // The Name filter is removed before the application's parsed filter for
                        // the phrase is set.
                        ConnectedFilter.RemoveFilterField("Name"); // client side
                        AMFilter singleFilter = ConnectedFilter.ParentPage.ApplicationItem.Filters.ParseFilterFor(ConnectedFilter.OwnListDefinition.OwnDataConnector)
                            .GetFilter(text);
                        SetFilter(text, singleFilter);
                    }
                } else {
                    // search local data => very small dataset
                    this.searchBar.Text = text;
                    SetFilter(text, this.liveFilter);
                }
            } else {
                // A phrase under two characters, including an empty one, still gets the
                // application's parsed filter for that text, after the Name filter is removed.
                ConnectedFilter.RemoveFilterField("Name");
                AMFilter singleFilter = ConnectedFilter.ParentPage.ApplicationItem.Filters.ParseFilterFor(ConnectedFilter.OwnListDefinition.OwnDataConnector)
                    .GetFilter(text);
                SetFilter(text, singleFilter);
            }
        }

        void SetFilter(string search, IAMFilter filter)
        {
            // Removes field filters on a connector timestamp field, whether that field belongs to
            // the connected list or to the filter's own list, and removes every AMFilter and
            // AMRelationFilter, so that repeated searches do not pile up groups.
            ConnectedFilter.Filters.RemoveAll(item => 
            {
                return (item is AMFieldFilter && 
                    (((AMFieldFilter)item).FieldName == ConnectedFilter.OwnListDefinition.OwnDataConnector.TimestampField
                    || item.ListDefinition.OwnDataConnector != null
                    && ((AMFieldFilter)item).FieldName == item.ListDefinition.OwnDataConnector.TimestampField))
                    || item is AMFilter || item is AMRelationFilter; // remove all complex filters
            });

            // The search filter is set first; the connector's time and online filters are then
            // added back after the clean-up above.
            ConnectedFilter.SetFilter(filter);
            ConnectedFilter.SetFilter(ConnectedFilter.OwnListDefinition.OwnDataConnector.TimeFilter);
            ConnectedFilter.SetFilter(ConnectedFilter.OwnListDefinition.OwnDataConnector.OnlineFilter);
        }

        public IControlDataBinding Binding {
            set {
                this.binding = value;
            }
        }

        #region ILayoutTemplateControl implementation

        /// <summary>
        /// A null value keeps the reset state: an And group holding the empty mainFilter, so Count
        /// is 1 and searches take the advanced path. A non-null value replaces that group with an
        /// empty And group, or with the value itself when it is an AMFilter, so any other value
        /// leaves Count at 0.
        /// </summary>
        public object Value { set {
                // create basic filters from Filter to support all basic operations on search
                this.currentValue = value;
                private_ResetValue();
                if (value != null) {
                    this.advancedFilter = new AMFilter(this.ConnectedFilter.OwnListDefinition, AMFilter.LogicOperator.And);
                    if (value is AMFilter) {
                        this.advancedFilter = value as AMFilter;
                    }
                }
        }}
        #endregion

        /// <summary>
        /// Needs ConnectedFilter to be set; the mainFilter it nests is an empty Or group, and the
        /// delegate of an empty group accepts every row.
        /// </summary>
        private void private_ResetValue()
        {
            advancedFilter = new AMFilter(this.ConnectedFilter.OwnListDefinition, AMFilter.LogicOperator.And);

            mainFilter = new AMFilter(this.ConnectedFilter.OwnListDefinition, AMFilter.LogicOperator.Or);
            advancedFilter.Add(mainFilter);
        }
    }

    /// <summary>
    /// A set-only pair of a filter and a function that returns the phrase; because this is a
    /// struct, setting these on a copy leaves the original unchanged.
    /// </summary>
    internal struct AMSearchFilter
    {
        IAMFilter searchFilter;
        Func<string> searchPhrase;

        internal IAMFilter SearchFilter {
            set {
                this.searchFilter = value;
            }
        }

        internal Func<string> SearchPhrase {
            set {
                this.searchPhrase = value;
            }
        }
    }
}
