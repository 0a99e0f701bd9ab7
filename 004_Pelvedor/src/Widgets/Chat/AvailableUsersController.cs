using Pelvedor.DataModel;
using System;

namespace Pelvedor.Widgets.Chat
{
	[Widget("Chat__AvailableUsers")]
	[Foundation.Preserve(AllMembers=true)]
	class AvailableUsersController : DLController
	{
		private AMWebservice _getChatUsers;
		protected virtual string EndpointUrl { get; }
		protected virtual Action<CMSListContent> Callback { get; }
		/// <summary>
		/// Argument name under which the selection callback is passed to this controller.
		/// </summary>
		internal const string HandleUserSelectedCallbackArgument = "Callback";
		public AvailableUsersController() : base()
		{
		}

		protected override void AMSetupControls()
		{
			// The web service is set up together with the controls, before the list loads.
			SetupWebService();
		}

		protected virtual void SetupWebService()
		{
		}

		protected override void HandleItemSelected(CMSListContent selectedItem)
		{
		}

		protected AvailableUsersController(nint ptr) : base(ptr)
		{
		}

		public override void ViewDidLoad()
		{
		}
	}
}
