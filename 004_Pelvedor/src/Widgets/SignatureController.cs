using System;
using Foundation;
using Pelvedor.Controls;
using Pelvedor.DataModel;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// A page to sign on: Submit submits the inputs of its layout, so the signature hands its
	/// strokes (as UISignature.SaveAsBase64 writes them) to its parameter, and the page shows
	/// the submitted value.
	/// </summary>
	[Widget ("Signature")]
	[WidgetLayout ("Widgets/Signature/SignatureControllerTemplate.xml")]
	[Preserve (AllMembers = true)]
	class SignatureController : WidgetBase
	{
		readonly WSInputParameter signatureParameter = new WSInputParameter { Name = "Signature" };
		LayoutTemplate layout;

		DWSignature sigSignature;
		DWButton btnSubmit;
		DWLabel lblSubmitted;

		public SignatureController ()
		{
		}

		public SignatureController (IntPtr ptr) : base (ptr)
		{
		}

		internal override void RenderTemplate (string template, object containerView, Action<LayoutTemplate> onResult)
		{
			base.RenderTemplate (template, containerView, result => {
				layout = result;
				onResult (result);
			});
		}

		protected override void AMSetupControls ()
		{
			sigSignature.ParameterBinding = signatureParameter;
			btnSubmit.TouchUpInside += HandleSubmitButtonClicked;
		}

		void HandleSubmitButtonClicked (object sender, EventArgs e)
		{
			layout.Submit ();
			lblSubmitted.Text = (string)signatureParameter.Value;
			LayoutManager.RecalcLayoutSize (lblSubmitted);
		}
	}
}
