using System;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace Pelvedor.Widgets
{
	[Widget("InternalCheckoutManual")]
	[WidgetLayout("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
	class CHOManualController : WidgetBase
	{
		/// <summary>
		/// Unknown is -1, so Pickup is 0 and Delivery is 1, matching zero-based picker positions.
		/// </summary>
		internal enum CheckoutServiceType
		{
			Unknown = -1,
			Pickup,
			Delivery
		}

		/// <summary>
		/// Setting keys under which the checkout contact and invoice address fields are kept
		/// between checkouts.
		/// </summary>
		internal const string FirstNameSettingKey = "Checkout_FirstName";
		internal const string LastNameSettingKey = "Checkout_LastName";
		internal const string PhoneSettingKey = "Checkout_Phone";
		internal const string EmailSettingKey = "Checkout_Email";
		internal const string ContactAddressLine1SettingKey = "Checkout_InvoiceAddressLine1";
		internal const string ContactAddressLine2SettingKey = "Checkout_InvoiceAddressLine2";
		internal const string ContactPostalSettingKey = "Checkout_InvoicePostal";
		internal const string ContactCitySettingKey = "Checkout_InvoiceCity";
		internal const string ContactCountrySettingKey = "Checkout_InvoiceCountry";

		private Scripting.ControlProxy pnlSignInOrRegisterProxy;

		private Scripting.ControlProxy pnlAddress;
		private Scripting.ControlProxy pnlShipmentSelection;
		private Scripting.ControlProxy pnlDeliveryAddress;
		private Scripting.ControlProxy pnlContainer;
		private Scripting.ControlProxy pnlShipping;
		private Scripting.ControlProxy pnlService;
		/// <summary>
		/// Panels are shown or hidden according to the chosen service and whether the invoice
		/// address is reused for delivery.
		/// </summary>
		private Scripting.ControlProxy pnlPickupTimeslotSelection;

		private DWTextField txtFirstName;
		private DWTextField txtLastName;
		private DWTextField txtPhone;
		private DWTextField txtEmail;
		private DWTextField txtCompanyName;
		private DWTextField txtAddressLine1;
		private DWTextField txtAddressLine2;
		private DWTextField txtPostalCode;
		private DWTextField txtCity;
		private DWTextField txtCountry;

		private DWTextField txtShipmentAddressLine1;
		private DWTextField txtShipmentAddressLine2;
		private DWTextField txtShipmentPostalCode;
		private DWTextField txtShipmentCity;
		private DWTextField txtShipmentCountry;

		private DWTextView txtNotes;

		private DWButton submitButton;
		private DWButton btnSignInOrRegister;

		private Controls.DWPickerWheelView ddService;
		private Controls.DWPickerWheelView ddUseInvoiceAddress;
		private Controls.DWPickerWheelView ddPickupTimeslot;

		public CHOManualController() : base()
		{
		}

		public CHOManualController(nint ptr) : base(ptr)
		{
		}

		protected override void AMSetupControls()
		{
		}

		void HandleChangeService(object obj)
		{
		}

		void ChangeServiceType(CheckoutServiceType type)
		{
		}

		void HandleChangeAddress(object obj)
		{
		}

		void UpdateShipmentPanel(bool visible)
		{
		}

		void UpdateDeliveryAddressPanel(bool visible)
		{
		}

		void UpdateAddressPanel(bool visible)
		{
		}

		void UpdateTimeChooserPanel(bool visible)
		{
		}

		/// <summary>
		/// async void: exceptions thrown after an await are not returned to the button event's
		/// caller.
		/// </summary>
		private async void HandleSubmitButtonClicked(object sender, EventArgs e)
		{
		}

		void ShowConfirmationScreen(string json)
		{
		}

		private void UpdateControlsFromApplicationUser()
		{
		}

		private void HandleSignInOrRegisterButtonClicked(object sender, EventArgs e)
		{
		}
	}
}
