/*
 * Runs the manual checkout form. The user picks Pickup or Delivery and fills in contact and
 * address fields. Submit checks the required fields, builds the order as a JObject and hands it as
 * a JSON string to CHOManualConfirmationController. The chosen service lives in serviceType and
 * the choice to ship elsewhere lives in useOtherDeliveryAddress; the visibility helpers both read
 * and change these two fields, so the order of their calls matters. Fields are prefilled first
 * from settings saved after an earlier successful order, then from the signed-in user's email and
 * phone where still empty.
 */
using System;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Linq;

namespace Pelvedor.Widgets
{
	[Widget("InternalCheckoutManual")]
	[WidgetLayout("Widgets/Checkout/Templates/CHOManualTemplate.xml")]
	class CHOManualController : WidgetBase
	{
		/// <summary>
		/// Unknown is only the value before AMSetupControls selects Pickup. The order's Service
		/// field is the member name, "Pickup" or "Delivery".
		/// </summary>
		internal enum CheckoutServiceType
		{
			Unknown = -1,
			Pickup,
			Delivery
		}

		/// <summary>
		/// CHOManualConfirmationController writes these keys after a successful order, and
		/// UpdateControlsFromApplicationUser reads them back. Both sides must use the same names.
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
			if (btnSignInOrRegister != null)
				btnSignInOrRegister.OnClick += HandleSignInOrRegisterButtonClicked;
			if (submitButton != null)
				submitButton.OnClick += HandleSubmitButtonClicked;
			if (ddService != null) {
				// HandleChangeService compares against these exact strings.
				ddService.SetItems (new object[] { "Pickup", "Delivery" });
				ddService.OnSelect = HandleChangeService;
			}
			if (ddUseInvoiceAddress != null) {
				ddUseInvoiceAddress.SetItems (new object[] { "Yes", "No" });
				ddUseInvoiceAddress.OnSelect = HandleChangeAddress;
				// Defaults to using the invoice address, which matches useOtherDeliveryAddress
				// starting as false.
				ddUseInvoiceAddress.SelectedItem = "Yes";
			}
			if (ddPickupTimeslot != null) {
				var timeslots = ApplicationItem != null ? ApplicationItem["PickupTimeslots"] : null;
				// PickupTimeslots is a semicolon-separated setting: "9-12;12-15" gives two
				// choices. Missing or empty gives none, which keeps the timeslot panel hidden.
				ddPickupTimeslot.SetItems (string.IsNullOrEmpty (timeslots) ? new object[0] : timeslots.Split (';'));
			}
			// Pickup is the starting service. This call also sets the picker and panel visibility
			// before the fields are prefilled.
			ChangeServiceType (CheckoutServiceType.Pickup);
			UpdateControlsFromApplicationUser ();
		}

		void HandleChangeService(object obj)
		{
			// Any selection other than exactly "Delivery" counts as Pickup.
			ChangeServiceType ("Delivery".Equals (obj) ? CheckoutServiceType.Delivery : CheckoutServiceType.Pickup);
		}

		void ChangeServiceType(CheckoutServiceType type)
		{
			serviceType = type;
			if (ddService != null)
				ddService.SelectedItem = type == CheckoutServiceType.Delivery ? "Delivery" : "Pickup";
			UpdateTimeChooserPanel (type == CheckoutServiceType.Pickup);
			UpdateShipmentPanel (type == CheckoutServiceType.Delivery);
		}

		void HandleChangeAddress(object obj)
		{
			UpdateDeliveryAddressPanel ("No".Equals (obj));
		}

		void UpdateShipmentPanel(bool visible)
		{
			if (pnlShipping != null)
				pnlShipping.SetVisibility (visible);
			if (pnlShipmentSelection != null)
				pnlShipmentSelection.SetVisibility (visible);
			// The separate delivery address shows only while Delivery is chosen and the flag says
			// to ship elsewhere.
			UpdateDeliveryAddressPanel (visible && useOtherDeliveryAddress);
		}

		void UpdateDeliveryAddressPanel(bool visible)
		{
			// The flag follows the requested visibility under Delivery; outside Delivery it can
			// only be cleared. Example: switching Delivery to Pickup calls this with false, so the
			// flag becomes false. Returning to Delivery keeps the panel hidden until No is picked
			// again.
			if (serviceType == CheckoutServiceType.Delivery || !visible)
				useOtherDeliveryAddress = visible;
			if (pnlDeliveryAddress != null)
				pnlDeliveryAddress.SetVisibility (visible);
		}

		void UpdateAddressPanel(bool visible)
		{
			if (pnlAddress != null)
				pnlAddress.SetVisibility (visible);
		}

		void UpdateTimeChooserPanel(bool visible)
		{
			if (pnlPickupTimeslotSelection != null)
				pnlPickupTimeslotSelection.SetVisibility (visible && ddPickupTimeslot != null && ddPickupTimeslot.ItemCount > 0);
		}

		private async void HandleSubmitButtonClicked(object sender, EventArgs e)
		{
			// Contact fields are always required. Under Delivery, the address the order will ship
			// to is required as well: the shipment fields or the invoice fields.
			var required = new System.Collections.Generic.List<DWTextField> { txtFirstName, txtLastName, txtEmail, txtPhone };
			if (serviceType == CheckoutServiceType.Delivery) {
				if (useOtherDeliveryAddress)
					required.AddRange (new[] { txtShipmentAddressLine1, txtShipmentPostalCode, txtShipmentCity });
				else
					required.AddRange (new[] { txtAddressLine1, txtPostalCode, txtCity });
			}
			// Null fields are skipped. The first blank or whitespace-only field is named in the
			// toast by its placeholder.
			var missing = required.FirstOrDefault (f => f != null && string.IsNullOrWhiteSpace (f.Text));
			if (missing != null) {
				Toast.Show (this, string.Format ("Please fill in {0}.", missing.Placeholder), 5);
				return;
			}
			var order = new JObject {
				["FirstName"] = TextOf (txtFirstName),
				["LastName"] = TextOf (txtLastName),
				["CompanyName"] = TextOf (txtCompanyName),
				["Email"] = TextOf (txtEmail),
				["Phone"] = TextOf (txtPhone),
				["InvoiceAddress"] = AddressOf (txtAddressLine1, txtAddressLine2, txtPostalCode, txtCity, txtCountry),
				["Service"] = serviceType.ToString (),
				["Notes"] = txtNotes != null ? txtNotes.Text ?? string.Empty : string.Empty,
			};
			// Pickup orders carry PickupTimeslot, which is empty without a picker. Delivery orders
			// carry DeliveryAddress, a separate copy of InvoiceAddress when shipping to it.
			if (serviceType == CheckoutServiceType.Pickup)
				order ["PickupTimeslot"] = TextOf (ddPickupTimeslot);
			else
				order ["DeliveryAddress"] = useOtherDeliveryAddress
					? AddressOf (txtShipmentAddressLine1, txtShipmentAddressLine2, txtShipmentPostalCode, txtShipmentCity, txtShipmentCountry)
					: order ["InvoiceAddress"].DeepClone ();
			// The rest resumes later through the current synchronization context, so the push runs
			// after this click event has returned.
			await System.Threading.Tasks.Task.Yield ();
			ShowConfirmationScreen (order.ToString (Newtonsoft.Json.Formatting.None));
		}

		void ShowConfirmationScreen(string json)
		{
			var confirmation = new CHOManualConfirmationController ();
			// Json is set before the push so the confirmation screen already holds the order when
			// it sets up its controls.
			confirmation.Json = json;
			PushViewControllerDW (confirmation, true);
		}

		private void UpdateControlsFromApplicationUser()
		{
			var settings = IoC.ServiceLocator.Get<IApplicationSettingsService> ();
			// Saved values replace what a field holds. Empty or missing values, or a null settings
			// service, leave the field alone.
			Fill (txtFirstName, settings, FirstNameSettingKey);
			Fill (txtLastName, settings, LastNameSettingKey);
			Fill (txtPhone, settings, PhoneSettingKey);
			Fill (txtEmail, settings, EmailSettingKey);
			Fill (txtAddressLine1, settings, ContactAddressLine1SettingKey);
			Fill (txtAddressLine2, settings, ContactAddressLine2SettingKey);
			Fill (txtPostalCode, settings, ContactPostalSettingKey);
			Fill (txtCity, settings, ContactCitySettingKey);
			Fill (txtCountry, settings, ContactCountrySettingKey);
			// A signed-in user's own name, address and phone fill what is still empty.
			var user = ContextService.Context.GetCurrentUser ();
			// Signed in means an authorization level of at least Authorized.
			var signedIn = user != null && user.Level >= Environment.AuthorizationLevel.Authorized;
			if (signedIn) {
				// Only empty fields are filled, so values saved from an earlier order win over the
				// account's data.
				if (txtEmail != null && string.IsNullOrEmpty (txtEmail.Text))
					txtEmail.Text = user.EmailAddress ?? string.Empty;
				if (txtPhone != null && string.IsNullOrEmpty (txtPhone.Text))
					txtPhone.Text = user.PhoneNumber ?? string.Empty;
			}
			// The sign-in offer is hidden once a user is signed in.
			if (pnlSignInOrRegisterProxy != null)
				pnlSignInOrRegisterProxy.SetVisibility (!signedIn);
		}

		private void HandleSignInOrRegisterButtonClicked(object sender, EventArgs e)
		{
			// Signing in is asked of the account service; once signed in, the user's own details fill the form.
			if (IoC.ServiceLocator.Get<IApplicationUserAccountService> ().IsInRole (Environment.AuthorizationLevel.Authorized, true, "checkout"))
				UpdateControlsFromApplicationUser ();
		}

		/// <summary>
		/// Unknown until AMSetupControls calls ChangeServiceType.
		/// </summary>
		private CheckoutServiceType serviceType = CheckoutServiceType.Unknown;
		private bool useOtherDeliveryAddress;

		static string TextOf (UIKit.UITextField field)
		{
			// A null field and null text both become "", so the order never holds JSON nulls for
			// these keys.
			return field != null ? field.Text ?? string.Empty : string.Empty;
		}

		static JObject AddressOf (DWTextField line1, DWTextField line2, DWTextField postalCode, DWTextField city, DWTextField country)
		{
			// All five keys are always present; missing fields give empty strings, which the
			// confirmation summary skips.
			return new JObject {
				["AddressLine1"] = TextOf (line1),
				["AddressLine2"] = TextOf (line2),
				["PostalCode"] = TextOf (postalCode),
				["City"] = TextOf (city),
				["Country"] = TextOf (country),
			};
		}

		static void Fill (DWTextField field, IApplicationSettingsService settings, string key)
		{
			// A stored value that isn't a string counts as absent.
			var value = settings != null ? settings.LoadValue (key, null) as string : null;
			if (field != null && !string.IsNullOrEmpty (value))
				field.Text = value;
		}
	}
}
