using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's settings page under the caption; a boss sees the settings of the whole app.
	/// </summary>
	internal class SettingsPage : UIViewController
	{
		public bool Boss { get; }

		public SettingsPage(string caption, bool boss)
		{
			Title = caption;
			Boss = boss;
		}
	}
}
