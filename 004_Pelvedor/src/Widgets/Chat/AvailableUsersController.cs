using Pelvedor.DataModel;
using System;
using System.Collections.Generic;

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
		internal const string WidgetName = "Chat__AvailableUsers";

		/// <summary>
		/// Told the user picked (the screen that opened the picker handles it).
		/// </summary>
		internal EventHandler<WidgetSelectedEventArgs> HandleCompletedExternalAction { get; set; }

		/// <summary>
		/// The picker lists the users given.
		/// </summary>
		internal void OpenWithData(IList<CMSListContent> data, ref bool suppressCompletionHandleResult)
		{
			var users = new CMSList();
			foreach (var user in data)
				users.Add(user);
			DataSource.SetDataSource(users);
			if (IsViewLoaded)
				RefreshDataSource();
		}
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
			// The picker closes and hands the user picked on.
			DismissViewController(true, null);
			var handler = HandleCompletedExternalAction;
			if (handler != null)
				handler(this, new WidgetSelectedEventArgs(selectedItem));
		}

		protected AvailableUsersController(nint ptr) : base(ptr)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
		}
	}
}
