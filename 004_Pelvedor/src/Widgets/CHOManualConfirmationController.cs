/*
 * Shows the order that the manual checkout form built as a list of summary lines. On confirm it
 * posts the same JSON to the portal's InternalCheckoutManual endpoint. The form sets Json before
 * it pushes this screen, and AMSetupControls turns that order into labels. If the post succeeds,
 * the contact and invoice-address fields are saved under the settings keys the form reads to
 * prefill its next use, and then the finish screen is pushed. If the post fails, the confirm
 * button is re-enabled and a toast is shown.
 */
using System;
using Pelvedor.DataModel;
using Newtonsoft.Json;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Pelvedor.Widgets
{
	[WidgetLayout("Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml")]
	class CHOManualConfirmationController : WidgetBase
	{
		private DWButton goBackButton;
		private DWButton confirmButton;
		private Scripting.ControlProxy pnlOrder;
		/// <summary>
		/// The order as parsed from Json. It is null when Json was set to null or empty; then the
		/// summary stays empty and confirm does nothing.
		/// </summary>
		private JObject parsedJson;

		public JObject BodyJson {
			get { return parsedJson; }
		}

		public CHOManualConfirmationController() : base()
		{
		}

		public CHOManualConfirmationController(nint ptr) : base(ptr)
		{
		}

		protected override void AMSetupControls()
		{
			if (goBackButton != null)
				goBackButton.OnClick += HandleGoBackButtonClicked;
			if (confirmButton != null)
				confirmButton.OnClick += HandleConfirmButtonClicked;
			// The summary is drawn only when the panel's view is a DWFrameLayout and an order was
			// passed in. Otherwise the buttons stay wired and the panel is left as the layout had
			// it.
			var panel = pnlOrder != null ? pnlOrder.View as DWFrameLayout : null;
			if (panel == null || parsedJson == null)
				return;
			// The summary: one line for each part of the order the form filled in.
			panel.ClearControls ();
			foreach (var line in SummaryLines ())
				panel.AddControl (new DWLabel { Text = line, Lines = 0 }, new DWLayoutParam (SizingType.MatchParent, SizingType.WrapContent));
		}

		void HandleGoBackButtonClicked(object sender, EventArgs e)
		{
			if (NavigationController != null)
				NavigationController.PopViewController (true);
		}

		async void HandleConfirmButtonClicked(object sender, EventArgs e)
		{
			if (parsedJson == null)
				return;
			// Disabled before the request so the order can't be sent again while a post is
			// running. Only the failure path re-enables it, because success pushes the finish
			// screen.
			confirmButton.Enabled = false;
			try {
				using (var client = new System.Net.Http.HttpClient ()) {
					// The body is the order compacted to a single line and sent as UTF-8 JSON.
					var content = new System.Net.Http.StringContent (parsedJson.ToString (Formatting.None), System.Text.Encoding.UTF8, "application/json");
					var response = await client.PostAsync (LaunchHelper.PortalUrl + "InternalCheckoutManual", content);
					// A non-success status throws here, so it takes the same path as a network
					// error: logged, button re-enabled, toast shown.
					response.EnsureSuccessStatusCode ();
				}
				// The code after the await may not be on the UI thread, so saving and navigation
				// are marshalled back to the main thread.
				InvokeOnMainThread (HandleOrderSuccess);
			} catch (Exception exc) {
				Debug.Error ("{0}: {1}", "HandleConfirmButtonClicked", exc.Message);
				InvokeOnMainThread (() => {
					confirmButton.Enabled = true;
					Toast.Show (this, "The order could not be sent. Please try again.", 5);
				});
			}
		}

		void HandleOrderSuccess()
		{
			// The contact and invoice address are kept for the next checkout.
			var settings = IoC.ServiceLocator.Get<IApplicationSettingsService> ();
			if (settings != null) {
				// A missing or non-object InvoiceAddress becomes an empty object, so the address
				// lookups below yield null instead of throwing.
				var address = parsedJson ["InvoiceAddress"] as JObject ?? new JObject ();
				settings.SaveValue (CHOManualController.FirstNameSettingKey, (string)parsedJson ["FirstName"]);
				settings.SaveValue (CHOManualController.LastNameSettingKey, (string)parsedJson ["LastName"]);
				settings.SaveValue (CHOManualController.PhoneSettingKey, (string)parsedJson ["Phone"]);
				settings.SaveValue (CHOManualController.EmailSettingKey, (string)parsedJson ["Email"]);
				settings.SaveValue (CHOManualController.ContactAddressLine1SettingKey, (string)address ["AddressLine1"]);
				settings.SaveValue (CHOManualController.ContactAddressLine2SettingKey, (string)address ["AddressLine2"]);
				settings.SaveValue (CHOManualController.ContactPostalSettingKey, (string)address ["PostalCode"]);
				settings.SaveValue (CHOManualController.ContactCitySettingKey, (string)address ["City"]);
				settings.SaveValue (CHOManualController.ContactCountrySettingKey, (string)address ["Country"]);
				settings.SaveSettingsForCurrentApplication ();
			}
			ShowThankYouScreen ();
		}

		void ShowThankYouScreen()
		{
			PushViewControllerDW (new CHOManualFinishController (), true, null, Item);
		}

		/// <summary>
		/// The order body, as the checkout form passes it in.
		/// </summary>
		internal string Json {
			// Null or empty clears the order. Any other text must be a JSON object, or
			// JObject.Parse throws to the caller.
			set { parsedJson = string.IsNullOrEmpty (value) ? null : JObject.Parse (value); }
		}

		/// <summary>
		/// The lines of the order's summary: name, contact, service and its address or time, notes.
		/// </summary>
		System.Collections.Generic.IEnumerable<string> SummaryLines ()
		{
			// A missing part casts to null. Example: FirstName "Ann" with no LastName gives "Ann "
			// and trims to "Ann".
			yield return ((string)parsedJson ["FirstName"] + " " + (string)parsedJson ["LastName"]).Trim ();
			if (!string.IsNullOrEmpty ((string)parsedJson ["CompanyName"]))
				yield return (string)parsedJson ["CompanyName"];
			// Email, phone and service are always yielded, even when empty; company, timeslot and
			// notes are skipped when empty.
			yield return (string)parsedJson ["Email"];
			yield return (string)parsedJson ["Phone"];
			yield return (string)parsedJson ["Service"];
			if (!string.IsNullOrEmpty ((string)parsedJson ["PickupTimeslot"]))
				yield return (string)parsedJson ["PickupTimeslot"];
			// Only the delivery address is listed, and pickup orders carry none. Empty parts are
			// dropped: {AddressLine1 "Main 1", AddressLine2 "", PostalCode "1234", City "Town",
			// Country ""} gives "Main 1, 1234, Town".
			var address = parsedJson ["DeliveryAddress"] as JObject;
			if (address != null)
				yield return string.Join (", ", new[] { "AddressLine1", "AddressLine2", "PostalCode", "City", "Country" }
					.Select (key => (string)address [key]).Where (part => !string.IsNullOrEmpty (part)));
			if (!string.IsNullOrEmpty ((string)parsedJson ["Notes"]))
				yield return (string)parsedJson ["Notes"];
		}
	}
}
