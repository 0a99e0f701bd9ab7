using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Values the side menu shares with the rest of the app.
	/// </summary>
	internal class Publics
	{
		internal static readonly Publics Instance = new Publics();

		static ApplicationMain appMain;

		/// <summary>
		/// The left padding of content beside the side menu.
		/// </summary>
		internal static float FlyOutPaddingLeft { get; set; }

		/// <summary>
		/// Whether the side menu scrolls along with the content.
		/// </summary>
		internal static bool FlyOutScroll { get; set; }

		/// <summary>
		/// The running app, made on first use.
		/// </summary>
		internal static ApplicationMain AppMain
		{
			get { return appMain ?? (appMain = new ApplicationMain()); }
		}

		/// <summary>
		/// The table of the side menu.
		/// </summary>
		internal UITableView TableView { get; private set; }

		internal void SetTableView(UITableView table)
		{
			TableView = table;
		}
	}
}
