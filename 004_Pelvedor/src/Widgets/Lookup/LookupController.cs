using System;
using System.Collections.Generic;
using System.Linq;

using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;
using Foundation;
using UIKit;
using System.Reflection;
using Pelvedor.Widgets;
using Pelvedor.Widgets.Lookup;

namespace Pelvedor.Widgets.Lookup
{
    [Preserve(AllMembers = true)]
    [Widget("LookupField")]
    class LookupController : DLController, ILookupPage
    {
		#region Constructors

        public LookupController(IntPtr ptr) : base(ptr)
        {
        }

		#endregion
		

        protected override void SetupSearchBar()
        {
            base.SetupSearchBar();

            // Change the search type:
            SearchBar.ScopeButtonTitles = new[] { "All", SettingsBase.LookupDisplayValueField};
			
			// Hide capitalisation from the user
            SearchBar.AutocapitalizationType = UITextAutocapitalizationType.None;
        }

		protected virtual AMDataField DisplayValueField { get { return new AMDataField { Name = Item[SettingsBase.LookupDisplayValueField] ?? "Name" }; } }
        protected virtual AMDataField ValueField { get { return new AMDataField { Name = Item[LookupValueField] ?? "Id" }; } }

        protected virtual Action<LookupResult> Callback { get { return result => { var handler = ResultChosen; if (handler != null) handler(result); }; } }

		#region Constructors
		
		public LookupController() : base()
		{
			// The lookup list opens as a pop-out view.
			this.popOutIntoView = true;
		}
		
		#endregion

		#region CleanUp

		#endregion

        protected override void HandleItemSelected(CMSListContent selectedItem)
        {
            var result = new LookupResult()
            {
                Value = selectedItem.DataRepresentation[ValueField],
                DisplayValue = selectedItem.DataRepresentation[DisplayValueField]
            };

            // Callback runs before the pop; a null Callback throws and the view stays on screen.
            Callback(result);
            Environment.ViewController.PopViewController(animated: true);
        }

        [Obfuscation(Exclude = true)]
        internal static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            // Search and page size are on, while auto page size and infinite scroll are off; an
            // empty click part gives rows no default action.
            applicationItem.SetDefaults(new Dictionary<string, object>
                {
                    { SettingsBase.ShowSearchBar, "1" },
                    { SettingsBase.IncludePageSize, "1" },
                    { SettingsBase.AutoPageSize, "0" },
                    { SettingsBase.InfiniteScroll, "0" },
                    { PartKeys.HandleListItemClickedPart, "" },
                });
        }

        /// <summary>
        /// The setting naming the field of the rows whose value is picked.
        /// </summary>
        internal const string LookupValueField = "LookupValueField";

        /// <summary>
        /// Reports the row picked: its value and the text shown for it.
        /// </summary>
        public event Action<LookupResult> ResultChosen;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The filter button sits at the top right, over the list.
            var filterButton = new UIButton(new CoreGraphics.CGRect(View.Bounds.Width - 88, 0, 88, 44));
            filterButton.SetTitle(Pelvedor.Services.IOS.LocalizedStrings.Instance.GetString("Filter"), UIControlState.Normal);
            filterButton.TouchUpInside += (sender, e) => ShowFilter();
            View.AddSubview(filterButton);
        }

        /// <summary>
        /// Opens the filter screen on the lookup's filter (an empty one is attached the first time);
        /// it filters this list, and closing it comes back here.
        /// </summary>
        internal void ShowFilter()
        {
            var filterItem = Item.Data.collection.LastOrDefault(a => a.GetDataSourceObject() is AMFilter) ?? Item.Add(new AMFilter { Appitem = Item });
            var filterController = new LookupFilterController { ApplicationItem = filterItem, Widget = new ListWidget(this), PreviousValues = Settings.Data };
            filterController.OnClose = () => Environment.ViewController.PopToViewController(this, true);
            Environment.ViewController.PushViewController(filterController, true);
        }
    }
}
