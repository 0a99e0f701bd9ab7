/*
 * Collects the customer's name, email, phone and special requests, and books an appointment for
 * the slot, location, type and resource chosen on earlier screens. Signing in opens the profile
 * navigation. Booking sends the validated fields to the appointments provider and shows an alert
 * on failure or error. On success it offers a calendar entry built from the type, the resource and
 * the slot's times. Once a booking has started, the wizard always ends by clearing the crumbs and
 * presenting a fresh root application. Stored customer settings decide which panel shows and fill
 * in any empty fields.
 */
using System;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets.Appointments
{
    [Preserve(AllMembers = true)]
    [PelvedorID("AA077052-E4E6-46A5-A204-0F1AC1708D79")]
    [Widget("Appointments__ScheduleAppointment")]
    [WidgetLayout("Widgets/Appointments/Templates/ScheduleAppointmentController.xml")]
    internal class ScheduleAppointmentController : WidgetBase
    {
        internal const string CustomerNameSettingKey = "Appointments_Customer_Name";
        internal const string CustomerEmailSettingKey = "Appointments_Customer_Email";
        internal const string CustomerPhoneSettingKey = "Appointments_Customer_Phone";

        DWButton btnSignInOrRegister;
        DWButton btnScheduleAppointment;

        DWTextField txtName;
        DWTextField txtEmailAddress;
        DWTextField txtPhoneNumber;

        IInputControl txtSpecialRequests;

        Scripting.ControlProxy pnlSignInOrRegisterProxy;
        Scripting.ControlProxy pnlSchedule;

        CMSList resources;

        protected ScheduleAppointmentController(IntPtr ptr) : base(ptr)
        {
        }

        /// <summary>
        /// The first dependency of the appointments provider that holds a CMSList; First throws
        /// when none does.
        /// </summary>
        internal virtual CMSList Resources { get { return ApplicationTypeProvider.Appointments.Dependencies.First(d => d.GetResource<CMSList>() != null).GetResource<CMSList>(); } } 

        internal virtual CMSListContent SelectedAppointmentLocation { get { return (CMSListContent)PreviousCrumb.Controller.GetArgument(AppointmentTypes.SelectedAppointmentLocationArguments); } }

        internal virtual CMSListContent SelectedAppointmentType { get { return (CMSListContent)PreviousCrumb.Controller.GetArgument(AppointmentTypes.SelectedAppointmentTypeArguments); } }

        /// <summary>
        /// Set by the time-slot screen when a slot is picked; unlike its siblings, it is stored
        /// here instead of being read from the previous crumb.
        /// </summary>
        internal virtual CMSListContent SelectedAppointmentResource { get; set; }

		/// <summary>
		/// Read from the previous crumb's arguments under the key the time-slot screen adds.
		/// </summary>
		internal virtual CMSListContent SelectedTimeSlot { get { return (CMSListContent)PreviousCrumb.Controller.GetArgument(AvailableTimeSlotsController.SelectedTimeSlotArguments); } }

        public ScheduleAppointmentController()
        {
        }

        protected override void AMSetupControls()
        {
            base.AMSetupControls();

            btnSignInOrRegister.TouchUpInside += HandleSignInOrRegisterButtonClicked;
            btnScheduleAppointment.TouchUpInside += HandleScheduleAppointmentButtonClicked;

            pnlSignInOrRegisterProxy = new Scripting.ControlProxy("pnlSignInOrRegister");
            pnlSchedule = new Scripting.ControlProxy("pnlSchedule");
        }

        void HandleSignInOrRegisterButtonClicked(object sender, EventArgs e)
        {
            this.PresentViewModel(new UIViewModel { ApplicationItem = new ApplicationItem { Type = ApplicationItemType.ProfileNavigation }, AnimatePresentation = true });
        }

        async void HandleScheduleAppointmentButtonClicked(object sender, EventArgs e)
        {
            // Each value comes through the repository's validation for the field's binding path. A
            // null email returns before the button is disabled or the wizard is finished.
            var email = AMUIRepository.Instance.GetValidatedValue(txtEmailAddress.Binding.Path, txtEmailAddress.Scene.Controller.JSModel);
            var name = AMUIRepository.Instance.GetValidatedValue(txtName.Binding.Path, txtName.Scene.Controller.JSModel) as string;
            var phone = AMUIRepository.Instance.GetValidatedValue(txtPhoneNumber.Binding.Path, txtPhoneNumber.Scene.Controller.JSModel) as string;
            var specialRequests = AMUIRepository.Instance.GetValidatedValue(txtSpecialRequests.Binding.Path, txtSpecialRequests.Scene.Controller.JSModel) as string;

            if (email == null) return;

            try
            {
                // Disabled during the await so a second tap cannot start a second booking; the
                // finally block enables it again.
                btnScheduleAppointment.Enabled = false;

                var mail = email as string;
                var result = await ApplicationTypeProvider.Appointments.ScheduleAppointment(SelectedTimeSlot, SelectedAppointmentLocation, SelectedAppointmentType, SelectedAppointmentResource, name, mail, phone, specialRequests);

                if (result.Result == ExternalWebCallResult.ResultType.Failure)
                {
					DWAlert.ShowOKAlert(MediumLocalization.BookingFailedTitle, MediumLocalization.BookingFailedMessage);
                }
				else if (result.Result == ExternalWebCallResult.ResultType.Exception)
				{
					DWAlert.CheckStatusCodeAndShowAlertOnError(result.Response);
				}
				else
				{
                    var calendarTitle = SelectedAppointmentType.GetValueFromKeyPath("Name", "Universal");
                    var calendarDescription = GetCalendarDescription();
                    var location = SelectedAppointmentResource.GetValueFromKeyPath("Location.Name.Universal");

                    // The slot's start field must hold at least two times, start then end. With
                    // fewer, only a success message is shown and no calendar entry is offered.
                    // Value throws if either entry is null.
                    var dateTimes = SelectedTimeSlot.GetValueFromKeyPath("StartDateTime.Universal") as DateTime?[];

                    if (dateTimes == null || dateTimes.Length < 2)
                    {
                        DWAlert.ShowOKAlert(null, MediumLocalization.BookingSuccessMessage);
                    }
					else
					{
						var options = new CalendarEntryCreateOptions
						{
							Title = calendarTitle as string,
							Description = calendarDescription as string,
							Location = location as string,
							StartDateTime = dateTimes[0].Value,
							EndDateTime = dateTimes[1].Value,
							ShowAlertBeforeRedirectingToApp = true,
						};

						Context.CreateCalendarEntry(options);
					}
				}
			}
			catch (WebException webException)
			{
				//catch exception that is thrown when the user cancels
				//the meeting dialog
				if (webException.ConnectionState == WebException.ConnectionStateType.Cancelled)
					return;
				
				// Any other web failure is rethrown with its stack, after the finally block has
				// ended the wizard.
				throw;
			}
			finally
			{
				// Runs on every exit from the try, including cancellation and rethrow, so the
				// crumbs are cleared and the root is shown even when booking failed.
				FinishWizard();
				btnScheduleAppointment.Enabled = true;
			}
		}

        void UpdateControlsFromApplicationUser()
        {
            var userName = Settings.Get<string>(CustomerNameSettingKey);
            var userEmail = Settings.Get<string>(CustomerEmailSettingKey);
            var userPhone = Settings.Get<string>(CustomerPhoneSettingKey);
            // A user counts as signed in when any one of the three stored values is non-blank. For
            // example, a stored phone number alone still shows the schedule panel.
            var isUserLoggedIn = !AMUIRepository.IsNullOrWhiteSpace (userName) || !AMUIRepository.IsNullOrWhiteSpace(userEmail) || !AMUIRepository.IsNullOrWhiteSpace(userPhone);

            // Only the panel visibility is queued to the main thread; the fields below are filled
            // at once on the calling thread.
            Scene.BeginInvokeOnMainThread(() =>
            {
                pnlSignInOrRegisterProxy.SetVisible (!isUserLoggedIn);
                pnlSchedule.SetVisible(isUserLoggedIn);
            });


            // ValidatingData is raised around the assignments and lowered after them. Only empty
            // fields are filled, so text the user typed is kept.
            ValidatingData = true;
            if (AMUIRepository.IsNullOrWhiteSpace(txtName.Text))
                txtName.Text = userName;
            if (AMUIRepository.IsNullOrWhiteSpace(txtEmailAddress.Text))
                txtEmailAddress.Text = userEmail;
            if (AMUIRepository.IsNullOrWhiteSpace(txtPhoneNumber.Text))
                txtPhoneNumber.Text = userPhone;
            ValidatingData = false;
        }

        void FinishWizard()
        {
            // The crumb trail is cleared before the new root application is presented, so none of
            // the wizard's screens remain in it.
            ApplicationTypeProvider.GetApp().Root.Crumbs.Clear();
            ApplicationTypeProvider.GetApp().Root.PresentApplication(new ApplicationInfo());
        }

        /// <summary>
        /// The entry's text: the type's description, then who it is with.
        /// </summary>
        object GetCalendarDescription()
        {
            var description = SelectedAppointmentType.GetValueFromKeyPath("Description", "Universal") as string;
            var resourceName = SelectedAppointmentResource == null ? null : SelectedAppointmentResource.GetValueFromKeyPath("Name", "Universal") as string;
            if (AMUIRepository.IsNullOrWhiteSpace(resourceName))
                return description;
            // For example, description "Intake" and resource "Desk A" give "Intake\nDesk A". A
            // blank resource gives "Intake", and a blank description gives "Desk A".
            return AMUIRepository.IsNullOrWhiteSpace(description) ? resourceName : description + "\n" + resourceName;
        }
	}
}
