/*
 * Lists the open time slots for the location, type and resource chosen on the previous screen,
 * which must be a ScheduleAppointmentController, and hands the picked slot back to that screen.
 * Control setup builds a web service for the slots URL, queries it at once and reports success or
 * failure to the base list controller. Selecting a row writes the slot's first reference into the
 * schedule screen's resource. It then presents that same schedule controller again through a view
 * model that carries the slot as an argument.
 */
using System;
using System.Linq;
using Foundation;

using Pelvedor.DataModel;

namespace Pelvedor.Widgets.Appointments
{
    [Preserve(AllMembers = true)]
    [PelvedorID("5EEC58C6-30E3-4595-8C18-ED497DB52181")]
    [Widget("Appointments__AvailableTimeSlots")]
    internal class AvailableTimeSlotsController : DLController
    {
        internal const string WidgetName = "Appointments__AvailableTimeSlots";
        internal const string SelectedTimeSlotArguments = "SelectedTimeSlot";

        AMWebservice _getAvailableTimeSlots;
        ApplicationItem scheduleAppointmentApplicationItem;

        protected AvailableTimeSlotsController (IntPtr ptr) : base (ptr)
        {
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            dlList.AlwaysBounceVertical = true;

            dlList.Settings.SelectionColumn = true;
        }

        public string AvailableTimeSlotsUrl { get { return ApplicationTypeProvider.Appointments.GetTimeSlotsUrl (null, SelectedAppointmentLocation, SelectedAppointmentType, SelectedAppointmentResource); } }		

        /// <summary>
        /// Each selection is read live from the previous crumb; the cast throws if that screen is
        /// of another type.
        /// </summary>
        internal virtual CMSListContent SelectedAppointmentLocation { get { return ((ScheduleAppointmentController)PreviousCrumb.Controller).SelectedAppointmentLocation; } }

        internal virtual CMSListContent SelectedAppointmentType { get { return ((ScheduleAppointmentController)PreviousCrumb.Controller).SelectedAppointmentType; } }

        internal virtual CMSListContent SelectedAppointmentResource { get { return ((ScheduleAppointmentController)PreviousCrumb.Controller).SelectedAppointmentResource; } }

        public AvailableTimeSlotsController ()
        {
        }

        protected override void AMSetupControls()
        {
            SetupWebService();
        }

        void SetupWebService()
        {
            // The URL is fixed when the service is built, from the selections at that moment,
            // while AvailableTimeSlotsUrl recomputes it on each read.
            _getAvailableTimeSlots = new AMWebservice(ApplicationTypeProvider.Appointments.GetTimeSlotsCallback) { ServiceUrl = ApplicationTypeProvider.Appointments.GetTimeSlotsUrl(null, SelectedAppointmentLocation, SelectedAppointmentType, SelectedAppointmentResource) };
            _getAvailableTimeSlots.OnLoadError += (sender, e) => HandleWebserviceLoadError(_getAvailableTimeSlots);
            _getAvailableTimeSlots.OnLoadSuccess += (sender, e) => HandleWebserviceLoadSuccess(_getAvailableTimeSlots);

            _getAvailableTimeSlots.Requery();

            scheduleAppointmentApplicationItem = new ApplicationItem { Type = ApplicationItemType.WidgetType, Widget = WidgetIDs.Appointments.ScheduleAppointmentWidget, Name = WidgetIDs.Appointments.ScheduleAppointmentWidget};
        }

        protected override void HandleItemSelected (CMSListContent selectedTimeSlot)
        {
            var scheduleAppointmentController = (ScheduleAppointmentController)PreviousCrumb.Controller;

            // The slot must have at least one reference, since First throws on an empty list.
            scheduleAppointmentController.SelectedAppointmentResource = selectedTimeSlot.References.First();

            var viewModel = new UIViewModel
            {
                ApplicationItem = scheduleAppointmentApplicationItem,
                ControllerFactory = (nav) =>
                {
                    // The factory hands back the existing schedule controller instead of building
                    // a new one, and clears this controller's previous and current crumbs when the
                    // navigation calls it.
                    PreviousCrumb = null;

                    CurrentCrumb = null;
                    return scheduleAppointmentController;
                }
            };

            // The schedule screen reads the slot back under this same key from its previous
            // crumb's controller.
            viewModel.AddArgument (SelectedTimeSlotArguments, selectedTimeSlot);

            PresentViewModel(viewModel);
        }

        [global::System.Reflection.Obfuscation(Exclude = true)]
        internal static void PreInitializeWidget(ApplicationItem applicationItem)
        {
        }
    }
}
