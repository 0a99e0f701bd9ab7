/*
 * Before the screen appears, reads a phone number from the user settings and asks the user to
 * confirm calling it. "Ja" opens a tel: address through the shared application; "Nee" leaves the
 * screen through the widget stack.
 */
using System;

using Valvonix.Lib.Base;
using Valvonix.Lib.Ui;

using UIKit;

namespace Pelvedor
{
	[Widget("Bellen")]
	class BellenViewController : WidgetBase
	{

		public BellenViewController()
		{

		}
		
		public BellenViewController(IntPtr ptr) : base(ptr)
		{

		}
		
		public override void ViewWillAppear(bool animated)
		{
			var number = RCData.Empty.GetString(UserSettings.Settings.Bellen);
			UIHelper.ShowMessageToUser("Bevestigen", "Wilt u het volgende nummer bellen: " + number, "Nee", this, (index) =>
						 {
							 // Index 0 is the "Nee" button, which pops back;
							 // "Ja" dials.
							 if(index == 1)
							 {
								 // The number is appended as it is, so the tel: address is only as
								 // valid as the stored setting.
								 UIApplication.SharedApplication.OpenUrl(("tel:" + number).ToUri());
							 } else
								 PopBack(true);
							 
						 }, "Ja");
		}

		void PopBack(bool animated)
		{
			// The animated flag is not passed on; an empty name is handed to the stack call.
			ApplicationWidget.PopFromStackAndLaunch("");
		}
	}
}
