using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// How the app was started and the look shared by its menus.
	/// </summary>
	internal class AppTypeProvider
	{
		readonly AppStateManager stateManager = new AppStateManager();

		/// <summary>
		/// Whether the app is coming back from saved state instead of starting fresh.
		/// </summary>
		internal bool IsComingFromState { get; set; }

		internal AppStateManager XStateManager { get { return stateManager; } }

		/// <summary>
		/// The colour of the shadow behind the side menu; clear keeps the default.
		/// </summary>
		internal UIColor MenuShadow { get; set; } = UIColor.Clear;
	}
}
