/*
 * Lists the services offered at the chosen location and hands the chosen service to the resource
 * widget. ResourceServices reads the location stored by the location widget and queries one
 * resource configuration row. When there is none, it shows a notice and returns null. Otherwise it
 * queries DynamicContent with a value derived from that row. AMSetupControls passes creation
 * dependencies to the resource widget, clears its stored type and binds the services.
 * HandleItemSelected stores the type on the resource item, pops this controller and pushes the
 * resource widget once CheckIfUserCanPostItem calls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;
using Pelvedor.Scripting;
using Foundation;

namespace Pelvedor.Widgets.Appointments
{
	[Preserve(AllMembers = true)]
	[Widget("Appointments__AppointmentTypes")]
	[PelvedorID("F7922BDF-95AF-4B52-AD6A-F0834A5121DD")]
	class AppointmentTypeController : DLController
	{
		internal const string WidgetName = "Appointments__AppointmentTypes";
		internal const string SelectedAppointmentTypeArgument = "SelectedAppointmentType";
		/// <summary>
		/// Resource widget's application item, set in AMSetupControls and used in
		/// HandleItemSelected.
		/// </summary>
		ApplicationItem selectResourceApplicationItem;
		CMSList resourceServices;
		
		public AppointmentTypeController(IntPtr ptr) : base(ptr)
		{
			
		}

		internal virtual CMSList ResourceServices 
		{
			get
			{
				var selectAppointmentLocationWidget = this.ApplicationItem.GetWidgetsByName(AppointmentLocationController.WidgetName)[0];
				// A location must already be chosen, because its properties and CmsId are read
				// directly.
				var appointmentLocation = selectAppointmentLocationWidget.ApplicationItem.Argument[AppointmentLocationController.SelectedAppointmentLocationArgument];

				var entity = appointmentLocation.Properties["AMAppointmentResourceEntityName"].ToString();
				var property = appointmentLocation.Properties["AMAppointmentResourcePropertyName"].ToString();
				// Same text test as in the resource step, but it uses the location's CmsId. For
				// example, property "X" and location 3 give "X = 3".
				var whereTest = property + " = " + appointmentLocation.CmsId;

				var query = DataContext.CreateCMSListQuery("ContentProperty_cbweb_appointment_resource_webService_Content");
				query.AddBraketCondition(new DataBraketCondition()
				{
					Conditions = new List<IDataCondition>
					{
						new DataCondition { PropertyName = "Entity_SenderType_Web_Attribute_", Value = entity},
                        new DataCondition { PropertyName = "Value_String_", Value = whereTest},
						new DataCondition { PropertyName = "Name", Value = "GetAppointmentResources" }
					}
				});

				query.AddBraketCondition(new DataBraketCondition()
				{
					Conditions = new List<IDataCondition>
					{
						new DataCondition { PropertyName = "Entity_SenderType_Web_Entity_", Value = entity },
						new DataCondition { PropertyName = "Entity_SenderType_DataList_Entity_", Value = "_WAppointmentResourcesConfiguration" },
						new DataCondition { PropertyName = property, Value = appointmentLocation.CmsId }
					}
				});

				// Either bracket group may match, and only one row is kept.
				query.OrCondition();

				query.Limit(1);

				var resources = query.Execute();

                // With no configuration row, an alert is shown on the main thread. Its single OK
                // button dismisses the root controller, and null is returned for the caller to
                // stop on.
                if (resources.Count == 0)
                {
                    AMBase.RunOnMainThread(i =>
                    {
						var alertButtons = new string[]
					{
						AMBase.Localize("OK")
					};

						XamarinCommon.ShowCustomActionSheet("", "", AMBase.Localize("AT_No_Resources"), "", alertButtons, async buttonIndex =>
						{
							var controller = this.ApplicationItem.GetRootController();
							controller.DismissViewController(false, null);
						});
                    });

                    return null;
                }


				var provider = resources[0];

				var type = provider.Properties["AMAppointmentServiceValueFrom"];

				// Evaluates the configured expression against the result list and takes its first
				// value. That value must be a boxed long for the cast.
				var resourceId = (long) CMSClientHelper.ParseDisplayValue(type.ToString(), resources)[0];

				DataCondition con = new DataCondition
				{
					PropertyName = provider.Properties["AMAppointmentServiceValueFrom"].ToString(),
					Value = resourceId,
					ValueType = DataValueType.Int
				};

				// The single condition is wrapped in its own bracket group before the
				// DynamicContent query runs.
				query = DataContext.CreateCMSListQuery("DynamicContent");
				query.AddBraketCondition(new DataBraketCondition()
				{
					Conditions = new List<IDataCondition>
					{
						con
					}
				});

				query.OrCondition();

				return query.Execute();
			}
		}

		/// <summary>
		/// Unlike the resource controller's version, this read has no side effects.
		/// </summary>
		internal virtual CMSListContent SelectedAppointmentLocation
		{
			get
			{
				var selectAppointmentLocationWidget = this.ApplicationItem.GetWidgetsByName(AppointmentLocationController.WidgetName)[0];
				return selectAppointmentLocationWidget.ApplicationItem.Argument[AppointmentLocationController.SelectedAppointmentLocationArgument];
			}
		}

		public AppointmentTypeController()
		{
		}

		protected override void AMSetupControls()
		{
			var selectResourceWidget = this.ApplicationItem.GetWidgetsByName(AppointmentResourceController.WidgetName)[0];

			// we need to pass all required dependency object (such us ApplicationItem) for the given controller being initialized
			selectResourceWidget.ApplicationItem.PassFromCreateDependenciesToObject(selectResourceWidget.ApplicationItem.LastCreateDependenciesInfo, selectResourceWidget.GetWidgetController());

			this.selectResourceApplicationItem = selectResourceWidget.ApplicationItem;
			this.selectResourceApplicationItem.Argument[SelectedAppointmentTypeArgument] = null;

			var resourceServicesCacheId = default(string);
			var services = this.ResourceServices;
			// With no services, setup stops before the base setup runs.
			if (services == null)
			{
				return;
			}
			resourceServicesCacheId = services.CreateCacheId();
			// The services are looked up by cache id both in the resolved ApplicationItem's cache
			// and in this item's cache.
			var cachedResourceServices = (CMSList)AMBase.Dependency.Resolve<ApplicationItem>().WeakCache.LoadAsSync(resourceServicesCacheId);
			
			var cachedResourceServices2 = this.ApplicationItem.WeakCache.LoadAsSync(resourceServicesCacheId, (a, b) =>
			{
				var r = (CMSList)b;
				this.DataSource.SetDataSource(r);
				this.DataSource.DataSets.Clear();
				this.DataSource.DataSets.Add(new CMSDataSetLinkedFromCurrent("DataSet", r.TableName));

				return null;

			});

			// ResourceServices is read again here, so its query, and the alert when the result is
			// empty, can run a second time.
			this.DataSource.SetDataSource(this.ResourceServices);

			this.SelectMode = AMSelectMode.SelectSingleMode;

			this.ResetVisibility();

			this.RefreshDataSource(AMRefreshDataFlags.All);

			base.AMSetupControls();
		}

		protected override void HandleItemSelected(CMSListContent selectedItem)
		{
			// The chosen type is the "Content" of the first DataContext entry.
			var appointmentType = DataContext.First()["Content"];

			// Passes Depenencies an action that invokes AskForApplicationItemControllerRequery
			// when it is set.
			this.Depenencies(() =>
			{
				this.DataSource.AskForApplicationItemControllerRequery?.Invoke();
			});

			this.selectResourceApplicationItem.Argument[SelectedAppointmentTypeArgument] = appointmentType;

			var navigationController = this.NavigationController;

			// skip over ourselves
			navigationController.PopViewController(false);

			// navigate to resource selection
			string contentWebserviceServerUrl = this.ApplicationItem.DataSource.ContentWebserviceServerUrl;
			bool showMoreInfo = this.selectResourceApplicationItem.GetProperty("AMTabShowMoreInfo");
			string displayValue = this.selectResourceApplicationItem.DataSource.DataDisplayValue;
			var resourcesCacheId = CMSList.CreateCacheId();

			// at this point data source must be loaded with appointment locations that we do restore here
			var providerLoadResult = AMBase.Dependency.Resolve<ApplicationItem>().WeakCache.LoadAsSync(resourcesCacheId);

			var widget = this.selectResourceApplicationItem.GetWidgetController() as WidgetBase;
			// In the callback, a resource widget already showing this type is only refreshed.
			// Otherwise the type becomes its data source, and then it is pushed.
			widget.CheckIfUserCanPostItem(contentWebserviceServerUrl,null,showMoreInfo,delegate
			{
				if(widget.DataProvider.Content.CmsId == appointmentType.CmsId)
				{
					widget.RefreshDataSource();
				}
				else
				{
					widget.DataProvider.SetDataSource(appointmentType);
				
				}
				ApplicationItemController.CustomPush(navigationController, widget);
			});
		}

		/// <summary>
		/// Resets the data sets of every widget found by the tree walk, as in the other appointment
		/// steps.
		/// </summary>
		[Obfuscation(Exclude = true)]
		internal static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			XamarinCommon.TraverseWidgetTree("C1B440FC-A000-44F2-A565-CFB98BC609C7", applicationItem, true, (widget) =>
			{
				var appItemOfWidget = widget.GetApplicationItem();
				// next line is just work around
				// we need to route all hidden fields to list content instead of data source storage
				appItemOfWidget.ArgumentAsIs = null;
				appItemOfWidget.DataSource.DataStorage.DataSets.Clear();
				appItemOfWidget.DataSource.DataStorage.DataSets.Add(new CMSDataSetLinkedFromCurrent("DataSet", typeof(CMSListContent).Name));


				var widgetController = widget.GetApplicationItemController();
				widgetController.WidgetArgument = widgetController.ApplicationItem.CreateOriginalDataSourceStorage();
			});
		}
	}
}
