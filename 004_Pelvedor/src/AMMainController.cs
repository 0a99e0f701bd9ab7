using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's main screen, which asks the signed-in employee to confirm again before a
	/// protected action.
	/// </summary>
	internal class AMMainController : AMBaseController
	{
		public AMMainController()
		{
		}

		public AMMainController(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// The employee confirms the action under the title; no action: nothing is asked.
		/// </summary>
		internal void SecondaryAuthentication(string title, Action action)
		{
			if (action == null)
				return;
			var alert = UIAlertController.Create(title, global::Environment.AMCommunication.Resources.NoticeText, UIAlertControllerStyle.Alert);
			alert.AddAction(UIAlertAction.Create(global::Environment.AMCommunication.Resources.Cancel, UIAlertActionStyle.Cancel, null));
			alert.AddAction(UIAlertAction.Create(global::Environment.AMCommunication.Resources.Ok, UIAlertActionStyle.Default, obj => action()));
			PresentViewController(alert, true, null);
		}
	}
}
