/*
 * Lists appointment resources for the chosen location and appointment type, and works out which
 * resources are free around a start time. The selection properties read the choices stored by the
 * location and type widgets on their application items, and reload cache entries as a side effect.
 * Resources fetches one configuration row that matches either of two condition groups.
 * AvailableResources loads the appointments around a one-day window and keeps each resource that
 * has no appointment, or no clash in any of three trial windows. When none are left it pops back
 * to the type step. Selecting a resource stores it on the time-slot widget, pops this controller
 * and pushes the schedule and calendar controllers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;
using Foundation;
using System.Globalization;
using Pelvedor.Scripting;
using UIKit;

namespace Pelvedor.Widgets.Appointments
{
	[Preserve(AllMembers = true)]
	[Widget("Appointments__AppointmentResources")]
	[PelvedorID("610B8831-A8E1-4CDC-B60C-6029078DF7DC")]
	class AppointmentResourceController : DLController
	{
		internal const string WidgetName = "Appointments__AppointmentResources";
		internal const string SelectedAppointmentResourceArgument = "SelectedAppointmentResource"; 
		CMSList resources;
		CMSList resourceServices;
		List<CMSListContent> availableResources;
		/// <summary>
		/// Time-slot widget's application item. It is set in AMSetupControls and written to in
		/// HandleItemSelected.
		/// </summary>
		ApplicationItem selectTimeSlotApplicationItem;

		protected AppointmentResourceController(IntPtr ptr) : base(ptr)
		{

		}

		/// <summary>
		/// Each read reloads the location widget's cache entry, rebinds its data source to its
		/// application item's content and resets its visibility. It then returns the location
		/// stored by AppointmentLocationController, which is null until a location is chosen.
		/// </summary>
		internal virtual CMSListContent SelectedAppointmentLocation
		{
			get
			{
				var selectAppointmentLocationWidget = this.ApplicationItem.GetWidgetsByName(AppointmentLocationController.WidgetName)[0];
				var wc = (DLController)selectAppointmentLocationWidget.GetApplicationItemController();
				wc.ApplicationItem.WeakCache.Load(CMSList.CreateCacheId(), null);
				wc.DataSource.SetDataSource((CMSList)wc.ApplicationItem.DataSource.Content);
				wc.ResetVisibility();

				return selectAppointmentLocationWidget.ApplicationItem.Argument[AppointmentLocationController.SelectedAppointmentLocationArgument];
			}
		}

		/// <summary>
		/// Reloads the type widget's cache entry and resets its visibility, without rebinding, and
		/// returns the type stored by AppointmentTypeController.
		/// </summary>
		internal virtual CMSListContent SelectedAppointmentType
		{
			get
			{
				var selectAppointmentTypeWidget = this.ApplicationItem.GetWidgetsByName(AppointmentTypeController.WidgetName)[0];
				var wc = (DLController)selectAppointmentTypeWidget.GetApplicationItemController();
				wc.ApplicationItem.WeakCache.Load(CMSList.CreateCacheId(), null);
                wc.ResetVisibility();
				
				return selectAppointmentTypeWidget.ApplicationItem.Argument[AppointmentTypeController.SelectedAppointmentTypeArgument];
			}
		}
		/// <summary>
		/// Both a location and a type must already be chosen, because their properties and CmsId
		/// are read directly.
		/// </summary>
		internal virtual CMSList Resources
		{
			get
			{
				var resourcesCacheId = CMSList.CreateCacheId();

				// at this point data source must be loaded with appointment locations that we do restore here
				this.ApplicationItem.WeakCache.Load(resourcesCacheId, null);

				var selectedLocation = this.SelectedAppointmentLocation;
				var selectedType = this.SelectedAppointmentType;
				var entity = selectedLocation.Properties["AMAppointmentResourceEntityName"].ToString();
				var property = selectedLocation.Properties["AMAppointmentResourcePropertyName"].ToString();
				// Builds a text test from the location's property name and the type id. For
				// example, a property "X" and a type with CmsId 7 give "X = 7".
				var whereTest = property + " = " + selectedType.CmsId;


				var query = DataContext.CreateCMSListQuery("ContentProperty_cbweb_appointment_resource_webService_Content");
				// The first group matches the web-service attribute, the text test and the call
				// name. The second matches the entity, the configuration data-list entity and the
				// property value.
				query.AddBraketCondition(new DataBraketCondition()
				{
					Conditions = new List<IDataCondition>
					{
						new DataCondition { PropertyName = "Entity_SenderType_Web_Attribute_", Value = entity},
						new DataCondition { PropertyName = "Value_String_", Value = whereTest},
						new DataCondition { PropertyName = "Name", Value = "GetAppointmentResources"}
					}
				});

				query.AddBraketCondition(new DataBraketCondition()
				{
					Conditions = new List<IDataCondition>
					{
						new DataCondition { PropertyName = "Entity_SenderType_Web_Entity_", Value = entity },
						new DataCondition { PropertyName = "Entity_SenderType_DataList_Entity_", Value = "_WAppointmentResourcesConfiguration" },
						new DataCondition { PropertyName = property, Value = selectedType.CmsId }
					}
				});

				// The two bracket groups are joined with OR, and only the first matching row is
				// returned.
				query.OrCondition();

				return query.Limit(1).Execute();
			}
		}

		/// <summary>
		/// Evaluates the configured "AMAppointmentServiceValueFrom" expression against the
		/// Resources result and uses its first value, as text, to filter the resource provider's
		/// DynamicContent. Each reference to this.Resources runs that query again.
		/// </summary>
		internal virtual CMSList ResourceServices
		{
			get
			{
				// at this point data source must be loaded with appointment locations that we do restore here
				this.ApplicationItem.WeakCache.Load(CMSList.CreateCacheId(), null);

				var resourcesCacheId = Widgets.Resources.RScResourceController.CreateResourceProvider();
				var providerLoadResult = this.ApplicationItem.WeakCache.LoadAsSync(resourcesCacheId);

				var resourceId = CMSClientHelper.ParseDisplayValue(this.Resources.Properties["AMAppointmentServiceValueFrom"].ToString(), this.Resources)[0].ToString();

				DataCondition con = new DataCondition
				{
					PropertyName = this.Resources.Properties["AMAppointmentServiceValueFrom"].ToString(),
					Value = resourceId,
					ValueType = DataValueType.String
				};


				var query = providerLoadResult.DataContext.CreateCMSListQuery("DynamicContent");
				query.Condition(con);

				return query.Execute();
			}
		}

		/// <summary>
		/// Returns null when the "AMAppointment" cache entry does not load. Otherwise it returns
		/// the resources without a clash, possibly an empty list after navigating back.
		/// </summary>
		internal virtual List<CMSListContent> AvailableResources
		{
			get
			{
				// at this point data source must be loaded with appointment locations that we do restore here
				this.ApplicationItem.WeakCache.Load(CMSList.CreateCacheId(), null);

				var resourcesCacheId = Widgets.Resources.RScResourceController.CreateResourceProvider();
				var providerLoadResult = this.ApplicationItem.WeakCache.LoadAsSync(resourcesCacheId);

                var appointmentLoadResult = this.ApplicationItem.WeakCache.LoadAsSync("AMAppointment");

				if (appointmentLoadResult == null)
				{
					return null;
				}

                var type = this.ApplicationItem.GetDependecyArguments(typeof(AppointmentTypeController));

                // The type and resource come from the dependency arguments of the two controller
                // types. The service must be set, because its CmsId is read directly.
                var service = type["SelectedAppointmentType"] as CMSListContent;
				var serviceId = service.CmsId;

				var resource = this.ApplicationItem.GetDependecyArguments(typeof(AppointmentResourceController));
				var resourceId = (resource["SelectedAppointmentResource"] as CMSListContent).CmsId;
				// Service length in minutes. The stored value must be a boxed int for this cast.
				var minutes = (int)service.Properties["AMServiceMinutes"];
				var date = ((DateTime)CMSClientHelper.ParseDisplayValue("Now = Date").ToList()[0]);
				var hours = int.Parse(date.ToString("HH"));
				// Integer division by 30 gives 0 for minutes 0–29 and 1 for 30–59.
				var minutesInterval = int.Parse(date.ToString("mm")) / 30;

				// In the second half of an hour the hour is raised and 30 minutes are added below.
				// For example, a time of 14:40 gives hours 15 and interval 1, so the start becomes
				// StartOffDay plus 15:30.
				if (minutesInterval > 0)
				{
					hours++;
				}

                var dayArgs = ApplicationItem.GetDependecyCreatedArguments(typeof(ResolveResourceAppointmentAvailability));
                var day = (DateTime) dayArgs[0]["StartOffDay"];

                day = day.AddHours(hours).AddMinutes(minutesInterval * 30);
				// Packs the time as a long of the form yearMonthDayHourMinute. A four-digit year
				// prints fully with "yyy", so numeric order matches time order.
				long dayInt = long.Parse(day.ToString("yyyMMddHHmm"));
                var nextDay = day.AddDays(1);
				long nextDayInt = long.Parse(nextDay.ToString("yyyMMddHHmm"));
                
				var agendaQuery = DataContext.CreateCMSListQuery("AMAppointment");

				// Two bracket blocks compare NewBegin/NewEnd and then Begin/End against the window
				// bounds dayInt and nextDayInt. The Braket and bracket-block arguments decide how
				// the blocks combine.
				agendaQuery.Braket(0, 0);
				agendaQuery.StartBracketBlock(0, 0);
				// if item new begin is before requsted start - must exluded from result
				agendaQuery.Condition(new DataCondition
				{
					PropertyName = "NewBegin",
                    ValueType = DataValueType.Int,
					Value = nextDayInt,
					Operator = ">"
				});
				// if item new end is in future then requested start - must exluded from result
				agendaQuery.Condition(new DataCondition
				{
					PropertyName = "NewEnd",
					ValueType = DataValueType.Int,
					Value = dayInt,
					Operator = "<"

				});
				agendaQuery.EndBracketBlock(0, 0);
				agendaQuery.Braket(0, 1);
				agendaQuery.StartBracketBlock(0, 1);
				// if item begin is before requsted start - must exluded from result
				agendaQuery.Condition(new DataCondition
				{
					PropertyName = "Begin",
					ValueType = DataValueType.Int,
					Value = nextDayInt,
					Operator = ">"
				});
                // if item end is in future then requested start - must exluded from result
                agendaQuery.Condition(new DataCondition
                {
                    PropertyName = "End",
                    ValueType = DataValueType.Int,
                    Value = dayInt,
                    Operator = "<"
                });
				agendaQuery.EndBracketBlock(0, 1);
               
				var agendaContent = agendaQuery.Execute().ToList();

				List<CMSListContent> availableResources = new List<CMSListContent>();

				// Every DynamicContent row of the resource provider is checked against the loaded
				// appointments.
				foreach (var res in providerLoadResult.DataContext.CreateCMSListQuery("DynamicContent").Execute())
				{
					// Selects the appointments whose "AMResourceID" equals this resource's CmsId.
					// That property must hold a boxed long.
					var resourceAppointments = agendaContent.FindAll((obj) => (long)obj.Properties["AMResourceID"]  == res.CmsId);

					// A resource with no appointments is added at once, at most once per CmsId.
					if (resourceAppointments.Count == 0)
					{
						if (availableResources.Any(r => r.CmsId == res.CmsId) == false)
						{
							availableResources.Add(res);
						}

						continue;
					}

					var now = DateTime.UtcNow;

                    // We need to loop and check locations as well, hence only one outer loop
					int[] powTwo = { 1, 2, 4 };

					for (int i = 0; i < powTwo.Length; i++)
					{
						var findStart = day.AddMinutes(powTwo[i] * -15);
						var findEnd = findStart.AddMinutes(minutes - 1);
						// The window bounds use the same packed format as the appointment values,
						// so they can be compared as numbers.
						var findStartLong = long.Parse(findStart.ToString("yyyyMMddHHmm"));
						var findEndLong = long.Parse(findEnd.ToString("yyyyMMddHHmm"));

						var resourceAppointmentFind = resourceAppointments.Find((r) =>
						{
							var resourceServiceId = (long)r.Properties["AMServiceID"];
							var begin = -1L;
							var end = -1L;

							var newBegin = r.Properties["NewBegin"];

							// The rescheduled begin is used only when it is present, nonzero and
							// not earlier than the current UTC time. Otherwise the original
							// "Begin" is used, or -1 when that is missing.
							if (newBegin == null || (long)newBegin == 0 || DateTime.ParseExact(newBegin.ToString(), "yyyMMddHHmm", CultureInfo.InvariantCulture) < now)
							{
								begin = r.Properties["Begin"] == null ? -1L : (long)r.Properties["Begin"];
							}
							else
							{
								// In this branch newBegin is non-null, so the expression reduces
								// to the rescheduled value.
								begin = newBegin == null ? (long)r.Properties["Begin"] == null ? -1L : (long)r.Properties["Begin"] : (long)newBegin;
							}

							var newEnd = r.Properties["NewEnd"];

							// The end is chosen by the same rule as the begin, using "NewEnd" and
							// "End".
							if (newEnd == null || (long)newEnd == 0 || DateTime.ParseExact(newEnd.ToString(), "yyyMMddHHmm", CultureInfo.InvariantCulture) < now)
							{
								end = r.Properties["End"] == null ? -1L : (long)r.Properties["End"];
							}
							else
							{
                                end = newEnd == null ? (long)r.Properties["End"] == null ? -1L : (long)r.Properties["End"] : (long)newEnd;
							}

							// No begin and end = invalid data
							if (begin == -1 || end == -1)
							{
								return false;
							}

							// Compare minutes to ensure resourceID has enough time for the requested service
							if ((end - begin) >= minutes)
							{
								return false;
							}

							// appointment time is inside the requested start and end thus we have a possible clash
							if (findStartLong <= begin && findEndLong >= begin)
							{
								return true;
							}

							if (findStartLong <= end && findEndLong >= end)
							{
								return true;
							}

                            return false;
						});

						// A resource becomes available as soon as any one trial window has no
						// clash. The Any check stops it being added twice.
						if (resourceAppointmentFind == null && availableResources.Any(r => r.CmsId == res.CmsId) == false)
						{
							availableResources.Add(res);
						}
					}
				}

                if (availableResources.Count == 0)
                {
                    // With nothing free, the parent item's NavigationController is asked through
                    // scripting to pop back to the type controller. The empty list is still
                    // returned.
                    var appointmentTypeItem = this.ApplicationItem.ParentApplicationItem.Widgets.Find(w => w.WidgetController is AppointmentTypeController).WidgetController;

                    this.ApplicationItem.ParentApplicationItem.Do(new ItemAddingOrRemovingScriptingInfo(this.ApplicationItem.ParentApplicationItem))
                                  .Get("NavigationController")
                               .Invoke("_popController", appointmentTypeItem, true);
                }

				return availableResources;
			}
		}

		public AppointmentResourceController()
		{
		}

		protected override void AMSetupControls()
		{
			var selectTimeSlotWidget = this.ApplicationItem.GetWidgetsByName(AvailableTimeSlotsController.WidgetName)[0];
			this.selectTimeSlotApplicationItem = selectTimeSlotWidget.ApplicationItem;
			// Clears the resource stored on the time-slot item, so that step waits for a fresh
			// choice.
			this.selectTimeSlotApplicationItem.Argument[SelectedAppointmentResourceArgument] = null;

			// Binds the configuration row from Resources, which requires both earlier choices.
			this.DataSource.SetDataSource(this.Resources);

			var properties = this.SelectedAppointmentType.Properties;
			this.DataSource.DataStorage.DataSets.Clear();
			// The data set name and entity are read from the chosen type's properties, so every
			// type must carry both keys.
			this.DataSource.DataStorage.DataSets.Add(new CMSDataSetLinkedFromCurrent(properties[ResolveDataSet.CustomDataSetName].ToString(), properties["AMDLDataEntity"].ToString()));

			this.SelectMode = AMSelectMode.SelectSingleMode;

			// The folder name is the current local date as yyyyMMdd, so it changes each day.
			XamarinCommon.PersitentStorageWebbrowserFolder = DateTime.Now.ToString("yyyyMMdd");
			this.ResetVisibility();

			// because this method invocations ProccedPendencingCalls at very end
			// and as part of removing ourself from controller stack called ProccedPendencingCalls as well
			// see AMAppItemControllerWidgetContainerNavigationShouldPopItemAtIndexPath
			// these two invocation result with ApplicationItem mess
			this.ApplicationItem.LoadChildItemsAsync(AMRefreshDataFlags.Async);

			base.AMSetupControls();

			// Split-detail setup runs after the base setup has finished.
			this.SetupAsSplitDetail(this);

		}

		protected override void HandleItemSelected(CMSListContent selectedItem)
		{
			// Stores the "Content" of the first DataContext entry on the time-slot item, not the
			// selectedItem parameter.
			this.selectTimeSlotApplicationItem.Argument[SelectedAppointmentResourceArgument] = DataContext.First()["Content"];


			var navigationController = this.NavigationController;

			// skip over ourselves
			navigationController.PopViewController(false);



			var widget = this.selectTimeSlotApplicationItem.GetWidgetController() as DLController;
			// The calendar is built on an empty, zero-sized table view with the time-slot
			// controller and an empty index path list.
			var tableView = new UITableView(CoreGraphics.CGRect.Empty, UITableViewStyle.Plain);
			var calendarController = new MCCalendarController(tableView, widget, CoreAnimation.CAMediaTimingFunction.FromName(CoreAnimation.CAMediaTimingFunction.Linear), new DLIndexPathsContainer().IndexPaths, false);
			calendarController.DidMoveToParentViewController(navigationController);

			// Gives the time-slot controller a fixed 1000 by 1000 view.
			widget.View = new UIView(new CoreGraphics.CGRect(new CoreGraphics.CGPoint(0f, 0f), new CoreGraphics.CGSize(1000f, 1000f)));

			// The time step lies over the booking step: it reads the choices through it (its previous
			// crumb) and goes back to it with the slot chosen.
			var scheduleController = (ScheduleAppointmentController)this.ApplicationItem.GetWidgetsByName(WidgetIDs.Appointments.ScheduleAppointmentWidget)[0].GetWidgetController();
			scheduleController.PreviousCrumb = new Crumb { Controller = this };
			widget.PreviousCrumb = new Crumb { Controller = scheduleController };
			// The schedule controller is pushed first and the calendar on top of it, both without
			// animation.
			navigationController.PushViewController(scheduleController, false);

			navigationController.PushViewController(calendarController, false);

		}

		/// <summary>
		/// Resets the data sets of every widget found by the tree walk to a single list-content set
		/// and gives each a fresh original storage argument.
		/// </summary>
		[Obfuscation(Exclude = true)]
		internal static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			XamarinCommon.TraverseWidgetTree("A8EB318E-9871-4A81-959C-C244ACD64ECB", applicationItem, true, (widget) =>
			{
				var appItemOfWidget = widget.GetApplicationItem();

				appItemOfWidget.ArgumentAsIs = null;
				appItemOfWidget.DataSource.DataStorage.DataSets.Clear();
				appItemOfWidget.DataSource.DataStorage.DataSets.Add(new CMSDataSetLinkedFromCurrent("DataSet", typeof(CMSListContent).Name));

				var widgetController = widget.GetApplicationItemController();
				widgetController.WidgetArgument = widgetController.ApplicationItem.CreateOriginalDataSourceStorage();
			});
		}
	}
}
