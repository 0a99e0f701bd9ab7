using System;
using Pelvedor;
using CoreGraphics;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UIKit;
using Pelvedor.DataModel;
using Foundation;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// A DLControl is a dataList view which is used to display a CMS list or data from the application items
    /// </summary>
    [Preserve(AllMembers = true)]
    internal abstract class DLControl: UIView, IApplyTheme
    {
        /// <summary>
        /// Abstract base for themed list views fed from a DLDataContainer.
        /// </summary>
        internal abstract Environment.DataListView ViewType { get; }
        protected virtual void SetupControl()
        {
        }
        /// <summary>
        /// Handles the data changed.
        /// </summary>
        protected abstract void HandleDataChanged();
        /// <summary>
        /// Should clear all fields and views of DLControl in order for garbage collector to release it.
        /// </summary>
        internal virtual void CleanUp()
        {
            navigationController = null;
        }


        internal DLControl() : base() { }
        internal DLControl(CGRect frame) : base(frame) { }
        /// <summary>
        /// Calls the container constructor first, so Initialize runs before Style is set.
        /// </summary>
        internal DLControl(CGRect frame, DLDataContainer dataContainer, Style style) : this(frame, dataContainer)
        {
            Style = style;
        }
        internal DLControl(CGRect frame, DLDataContainer dataContainer) : base(frame)
        {
            SetDataContainer(dataContainer);
        }
        internal DLControl(IntPtr ptr) : base(ptr) { }
        /// <summary>
        /// Made from the list's settings; the rows come in later through DataSource.
        /// </summary>
        internal DLControl(DLSettings settings) : base()
        {
            this.settings = settings;
            SetDataContainer(new DLDataContainer());
        }

        IEnumerable<IGrouping<string, CMSListContent>> activeData;

        /// <summary>
        /// Used to pass data from the container
        /// </summary>
        protected IEnumerable<IGrouping<string, CMSListContent>> ActiveData
        {
            get
            {
                return activeData;
            }
            set
            {
                activeData = value;
            }
        }

        internal DLControl(DLDataContainer dataContainer)
        {
            SetDataContainer(dataContainer);
        }

        /// <summary>
        /// Should set the source of the DLControl. Also assigns it to the DataContainer property.
        /// </summary>
        /// <param name="dataContainer"></param>
        public void SetDataContainer(DLDataContainer dataContainer)
        {
            // The container has to be assigned before Initialize, since the data handling and
            // setup run against it.
            DataContainer = dataContainer;
            Initialize();
        }

        protected virtual void Initialize()
        {
            // Calls with no argument, so ActiveData is reset to null before each setup.
            NotifyDataChanged();

            SetupControl();
        }

        internal void NotifyDataChanged(IEnumerable<IGrouping<string, CMSListContent>> data = null)
        {
            ActiveData = data;
            HandleDataChanged();
        }

        internal virtual void NotifyScreenRotated()
        {
            // A rotation rebuilds the control in full through Initialize, which resets data and
            // setup.
            Initialize();
        }

        internal virtual DLDataContainer DataContainer { set; get; }
        internal virtual Action<CMSListContent> ItemSelected { set; get; }
        internal virtual Action PullToRefreshHandler { set; get; }
        /// <summary>
        /// Supplies the task that a pull-to-refresh awaits; it is separate from the plain handler
        /// action.
        /// </summary>
        internal virtual Func<Task> CreatePullToRefreshTask { set; get; }

        internal string this[string key]
        {
            set
            {
                // No keys are handled, so every key only writes a debug line.
                switch (key)
                {

                    default: System.Diagnostics.Debug.WriteLine(" Property " + key + " ignored, it is not applicable to widget."); break;
                }
            }
        }

        Style style;

        internal Style Style 
        { 
            set 
            {
                style = value;
                
            }
        }

        public virtual void ApplyTheme()
        {
        }


        DLSettings settings;
        UINavigationController navigationController;
        DataListView model;

        /// <summary>
        /// The settings of the list this control shows.
        /// </summary>
        internal DLSettings Settings
        {
            get { return settings; }
        }

        internal DLViewType Type
        {
            get { return DataListView.FromName(ViewType).Type; }
        }

        /// <summary>
        /// The model of this control in the list's views.
        /// </summary>
        internal DataListView Model
        {
            get
            {
                if (model == null)
                    model = DataListView.FromType(Type);
                return model;
            }
        }

        internal bool IsVisible
        {
            get { return !Hidden; }
            set { Hidden = !value; }
        }

        internal UIView View
        {
            get { return this; }
        }

        internal DLControl ViewController
        {
            get { return this; }
        }

        internal UINavigationController NavigationController
        {
            get { return navigationController; }
        }

        internal void SetNavigationController(UINavigationController navigationController)
        {
            this.navigationController = navigationController;
        }

        /// <summary>
        /// Setting it binds the settings' rows, as one group, to the control.
        /// </summary>
        internal DLSettings DataSource
        {
            get { return settings; }
            set
            {
                settings = value;
                ReloadData();
            }
        }

        internal virtual bool IsEmpty
        {
            get { return settings == null || settings.Data == null || settings.Data.Count == 0; }
        }

        internal virtual bool AutoPopSubController
        {
            get { return false; }
        }

        DLNoItemView emptySetView;

        /// <summary>
        /// The view shown when there are no rows, made on first use.
        /// </summary>
        internal DLNoItemView EmptySetView
        {
            get
            {
                if (emptySetView == null)
                {
                    emptySetView = new DLNoItemView(Bounds);
                    emptySetView.IsHidden = true;
                    AddSubview(emptySetView);
                }
                return emptySetView;
            }
        }

        internal virtual void ReloadData()
        {
            if (settings == null || settings.Data == null)
            {
                NotifyDataChanged();
                return;
            }
            var group = new DLDataContainer.DLGrouping(settings.VisibleData) { Key = String.Empty };
            NotifyDataChanged(new IGrouping<string, CMSListContent>[] { group });
        }

        internal static string FinalizeAccessibilityId(DLControl control, string key)
        {
            return control == null ? key : control.Type + "_" + key;
        }
    }
}
