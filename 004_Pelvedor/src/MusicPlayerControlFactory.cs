using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Makes the shared music player's controls: the skinnable player's, laid out on a view of the
	/// screen's size.
	/// </summary>
	internal static class MusicPlayerControlFactory
	{
		internal static IMusicPlayerControlCollection GetMusicPlayerControls ()
		{
			var controls = new SkinnableMusicPlayer ();
			controls.PlayerView = new UIView (UIScreen.MainScreen.Bounds);
			controls.SetupControls (controls.PlayerView);
			return controls;
		}
	}
}
