/*
 * Shows localized introduction text and a login button for the attendee area. Login uses the first
 * account login provider. If there is no provider or authentication fails, this screen is removed
 * from the nested navigation stacks. On success, the stored credential is removed from the
 * keychain and the "ATTabController" and "Home" events are sent. PreInitializeWidget offers to log
 * out a user who is already logged in.
 */
using System;
using System.Reflection;
using Pelvedor.Widgets;
using Pelvedor.Scripting;
using UIKit;
using Pelvedor.Services;
using System.Linq;
using ObjCRuntime;

namespace Pelvedor.Widgets.Attendees
{
	[Widget("Attendees")]
	[WidgetLayout("Widgets/Attendees/Templates/ATIntroductionController.xml")]
	class ATIntroductionController : WidgetBase
	{
		DWButton _btnLogin;

		public ATIntroductionController(IntPtr ptr) : base(ptr)
		{
		}

		internal virtual string IntroductionText
		{
			get
			{
				return AMBase.Localize("AT_Intoduction");
			}
		}

		public ATIntroductionController()
		{
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			var txtIntroduction = (DWTextView)this.GetControlProxy("TxtIntroduction").Widget;

			txtIntroduction.Text = IntroductionText;

			this._btnLogin = (DWButton)this.GetControlProxy("BtnLogin").Widget;
			this._btnLogin.OnClick += HandleLoginClicked;
		}

        async void HandleLoginClicked(object sender, EventArgs e)
		{
			// Uses the runtime type of the first account login provider, which may be a subclass.
			var loginProviderType = (from o in AMBase.ApplicationUser.LoginProvider
                                      where (o is ApplicationUserAccountLoginProvider)
                                      select o).Cast<ApplicationUserAccountLoginProvider>().Select(o => o.GetType()).FirstOrDefault();

			if (loginProviderType == null)
			{
                this.RemoveControllerFromStack();
				return;
			}

			bool isAuthenticated = await AMBase.ApplicationUser.Authenticate(loginProviderType);

			if (isAuthenticated == false)
			{
                this.RemoveControllerFromStack();
				return;
			}

			var loginProvider = AMBase.ApplicationUser.LoginProvider.FirstOrDefault(lp => lp is ApplicationUserAccountLoginProvider);

			// The keychain credential is removed right after a successful authentication.
			loginProvider.RemoveCredentialFromKeychain();

			var scriptingContext = AMBase.Dependency.Resolve<AMScriptingContext>();

            // "ATTabController" is sent before "Home".
            scriptingContext.SendEvent("ATTabController");
			scriptingContext.SendEvent("Home");
		}

        /// <summary>
        /// Expects the parent navigation controller's second-to-last controller to be a navigation
        /// controller, and that one's second-to-last to be a navigation controller as well. It
        /// drops the inner stack's top controller, then makes the inner controller the outer
        /// stack's only entry.
        /// </summary>
        void RemoveControllerFromStack()
		{
			var nav = (UINavigationController)this.SuperController.ParentViewController;
			var tab = (UINavigationController)nav.ViewControllers[nav.ViewControllers.Length - 2];
			
			var innerNav = (UINavigationController)tab.ViewControllers[tab.ViewControllers.Length - 2];

			var controllers = innerNav.ViewControllers.Take(innerNav.ViewControllers.Length - 1);

			innerNav.SetViewControllers(controllers.ToArray(), true);
			nav.SetViewControllers(new UIViewController[] { innerNav }, true);
		}

		[Obfuscation(Exclude = true)]
		internal static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			// We currently assume login won't be active after attendess is activated
			if(AMBase.ApplicationUser.IsLoggedIn)
			{
                // The sheet is shown on the main thread, with Cancel at index 0 and OK at index 1.
                AMBase.RunOnMainThread(i =>
				{
					var alertButtons = new string[]
					{
						AMBase.Localize("AT_RemoveLoginCancel"),
						AMBase.Localize("AT_RemoveLoginOk")
					};

					XamarinCommon.ShowCustomActionSheet("", "", "", "", alertButtons, async buttonIndex =>
					{
						// Only OK logs out the account provider, if one exists, removes its
						// credential and sends the lowercase "home" event. Cancel does nothing.
						if(buttonIndex == 1)
						{
							// Send logout event
							// Go to home
							var loginProvider = AMBase.ApplicationUser.LoginProvider.OfType<ApplicationUserAccountLoginProvider>().FirstOrDefault();

							if(loginProvider != null)
							{
								await AMBase.ApplicationUser.Logout(loginProvider.GetType());

								loginProvider.RemoveCredentialFromKeychain();
							}

							var scriptingContext = AMBase.Dependency.Resolve<AMScriptingContext>();

							scriptingContext.SendEvent("home");
						}
					});
				});
			}
		}
	}
}
