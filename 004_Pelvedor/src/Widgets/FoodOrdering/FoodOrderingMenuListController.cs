/*
 * Registers the FoodOrdering widget as a data-list screen with no behaviour of its own. The
 * Provider setter discards its value and PreInitializeWidget leaves the item unchanged, so the
 * widget acts as a plain DLController.
 */
using System;
using System.Reflection;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Foundation;
using Environment = Pelvedor.Environment;

namespace Pelvedor.Widgets.FoodOrdering
{
    [Widget("FoodOrdering")]
    [PelvedorID("41F84392-9BD2-4510-AF22-7DE7E3E5CA9A")]
    [Preserve(AllMembers = true)]
    class FoodOrderingMenuListController : DLController
    {
        /// <summary>
        /// Names of settings on the widget's item; nothing in this class reads them.
        /// </summary>
        internal const string DataSourceProperty = "DataSource";
        internal const string RestaurantIdProperty = "OrdrInRestaurantId";
        internal const string ExternalOrderingUrlProperty = "ExternalOrderingUrl";

        protected virtual Environment.FoodOrderingProvider Provider
        {
            set
            {
            }
        }

        [ObfuscationAttribute(Exclude = true)]
        internal static void PreInitializeWidget(ApplicationItem applicationItem)
        {
        }

        #region Constructors

        public FoodOrderingMenuListController()
            : base()
        {
        }

        public FoodOrderingMenuListController(nint ptr)
            : base(ptr)
        {
        }

        #endregion
    }
}
