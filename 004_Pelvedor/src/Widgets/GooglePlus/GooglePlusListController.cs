/*
 * Registers a list widget under "GooglePlus" with account and username setting keys; it adds no
 * behaviour to the base list controller, and its pre-initialisation does nothing.
 */
using System;
using Foundation;


namespace Pelvedor.Widgets.GooglePlus
{
	[Widget("GooglePlus"), Preserve(AllMembers = true)]
	class GooglePlusListController : DLController
	{
		internal const string AccountProperty = "account";
		internal const string UsernameProperty = "username";

		#region Constructors

		public GooglePlusListController ()
		{
		}

		public GooglePlusListController(System.IntPtr ptr)
			: base(ptr)
		{
		}
		#endregion

		#region Widget Lifecycle
		[System.Reflection.Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
		}
		#endregion
	}
}
