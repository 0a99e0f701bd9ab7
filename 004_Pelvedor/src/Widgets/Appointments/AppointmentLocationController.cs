/*
 * Shows a single-select list of appointment locations and hands the chosen one to the
 * appointment-type widget. AMSetupControls finds that widget and passes it its creation
 * dependencies. It then clears the location stored on that widget's application item, binds this
 * controller to cached list data, filters on "Visibility_" and refreshes before running the base
 * setup. HandleItemSelected writes the chosen content into the type widget's argument, which
 * AppointmentTypeController.ResourceServices later reads. It then pops this controller without
 * animation. PreInitializeWidget resets the data sets of every widget found by a tree walk so they
 * link to list content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets.Appointments
{
	[Preserve(AllMembers = true)]
	[Widget("Appointments")]
	[PelvedorID("DABA7381-2A92-4DF5-A75B-53F9F9A3509C")]
	class AppointmentLocationController : DLController
	{
		internal const string WidgetName = "Appointments";
		internal const string SelectedAppointmentLocationArgument = "SelectedAppointmentLocation";
		/// <summary>
		/// Application item of the type widget. It is set in AMSetupControls and used in
		/// HandleItemSelected, so a selection can only be handled after setup has run.
		/// </summary>
		ApplicationItem selectAppointmentTypeApplicationItem;

		protected AppointmentLocationController(IntPtr ptr) : base(ptr)
		{

		}

		public AppointmentLocationController()
		{
		}

		protected override void AMSetupControls()
		{
			// Takes the first widget registered under the type widget's name.
			var selectAppointmentTypeWidget = this.ApplicationItem.GetWidgetsByName(AppointmentTypeController.WidgetName)[0];
			
			// we need to pass all required dependency object (such us ApplicationItem) for the given controller being initialized
			selectAppointmentTypeWidget.ApplicationItem.PassFromCreateDependenciesToObject(selectAppointmentTypeWidget.ApplicationItem.LastCreateDependenciesInfo, selectAppointmentTypeWidget.GetWidgetController());

			this.selectAppointmentTypeApplicationItem = selectAppointmentTypeWidget.ApplicationItem;
			// Starts the type step with no location, so nothing chosen in an earlier pass is kept
			// until the user picks again.
			this.selectAppointmentTypeApplicationItem.Argument[SelectedAppointmentLocationArgument] = null;

			// Both objects come synchronously from the weak cache of the dependency-resolved
			// ApplicationItem, not from this controller's own ApplicationItem.
			var resources = (CMSList)AMBase.Dependency.Resolve<ApplicationItem>().WeakCache.LoadAsSync(CMSList.CreateCacheId());
			var appointmentTypesListContent = (CMSListContent) AMBase.Dependency.Resolve<ApplicationItem>().WeakCache.LoadAsSync(CMSListContent.CreateCacheId());

			this.DataSource.SetDataSource(resources);
			this.DataSource.DataSets.Clear();
			// The linked data set is named after the runtime type of the loaded list content, so
			// it follows whatever subclass the cache returns.
			this.DataSource.DataSets.Add(new CMSDataSetLinkedFromCurrent("DataSet", appointmentTypesListContent.GetType().Name));

			this.SelectMode = AMSelectMode.SelectSingleMode;

			// Rows whose "Visibility_" value is false are selected by this filter before the full
			// refresh below.
			this.Filter(AMFilterMode.SetFilter, new Dictionary<string, object>
			{
				{ "Visibility_", false }
			});

			this.RefreshDataSource(AMRefreshDataFlags.All);

			// The base setup runs only after the data source, select mode and filter are in place
			// and refreshed.
			base.AMSetupControls();
		}

		protected override void HandleItemSelected(CMSListContent selectedItem)
		{
			// The value stored is the "Content" of the first DataContext entry, not the
			// selectedItem parameter.
			this.selectAppointmentTypeApplicationItem.Argument[SelectedAppointmentLocationArgument] = DataContext.First()["Content"];
			this.selectAppointmentTypeApplicationItem.LoadChildItem("Content");

			var navigationController = this.NavigationController;

			// skip over ourselves
			navigationController.PopViewController(false);

			// navigate to appointment type selection
			UIImage image = null;
			var contentWebserviceServerUrl = this.ApplicationItem.DataSource.ContentWebserviceServerUrl;
			bool showMoreInfo = this.selectAppointmentTypeApplicationItem.GetProperty("AMTabShowMoreInfo");
			string displayValue = this.selectAppointmentTypeApplicationItem.DataSource.DataDisplayValue;

			var widget = this.selectAppointmentTypeApplicationItem.GetWidgetController() as WidgetBase;

			if (widget != null)
			{
				// Keeps only the first non-null image reported. Later callbacks leave the captured
				// value as it is.
				Action<UIImage> imageUpdatedAction = delegate (UIImage img)
				{
					if (image == null && img != null)
					{
						image = img;
					}
				};

				// The check runs only when the type widget's controller is a WidgetBase. Otherwise
				// the method ends after the pop.
				widget.CheckIfUserCanPostItem(contentWebserviceServerUrl, item => imageUpdatedAction(item), showMoreInfo, null);
			}
		}

		[Obfuscation(Exclude = true)]
		internal static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			// Runs the same reset on each widget the tree walk visits from the given application
			// item.
			XamarinCommon.TraverseWidgetTree("244B9611-85A1-4815-80CB-8C826E6BC9D2", applicationItem, true, (widget) =>
			{
				var appItemOfWidget = widget.GetApplicationItem();

				// next line is just work around
				// we need to route all hidden fields to list content instead of data source storage
				appItemOfWidget.ArgumentAsIs = null;
				appItemOfWidget.DataSource.DataStorage.DataSets.Clear();
				appItemOfWidget.DataSource.DataStorage.DataSets.Add(new CMSDataSetLinkedFromCurrent("DataSet", typeof(CMSListContent).Name));


				var widgetController = widget.GetApplicationItemController();
				// The widget argument becomes a fresh original data source storage built from the
				// controller's own application item.
				widgetController.WidgetArgument = widgetController.ApplicationItem.CreateOriginalDataSourceStorage();
			});
		}
	}
}
