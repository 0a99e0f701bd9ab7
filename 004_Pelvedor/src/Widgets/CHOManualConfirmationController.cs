using System;
using Pelvedor.DataModel;
using Newtonsoft.Json;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Widgets
{
	[WidgetLayout("Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml")]
	class CHOManualConfirmationController : WidgetBase
	{
		private DWButton goBackButton;
		private DWButton confirmButton;
		private Scripting.ControlProxy pnlOrder;
		/// <summary>
		/// Order body parsed from the JSON passed in from the checkout form; null until it has been
		/// set.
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
		}

		void HandleGoBackButtonClicked(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// async void: any exception after an await surfaces on the synchronization context rather
		/// than to the caller.
		/// </summary>
		async void HandleConfirmButtonClicked(object sender, EventArgs e)
		{
		}

		void HandleOrderSuccess()
		{
		}

		void ShowThankYouScreen()
		{
		}
	}
}
