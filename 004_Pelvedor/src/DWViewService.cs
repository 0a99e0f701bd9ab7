namespace Pelvedor
{
	/// <summary>
	/// The app's shared views.
	/// </summary>
	internal class DWViewService
	{
		internal static DWViewService Instance { get; } = new DWViewService ();

		/// <summary>
		/// Shows the shared music player when it is not shown.
		/// </summary>
		internal void EnsurePlayerVisible (bool visible, bool animated)
		{
			if (visible)
				DWMusicPlayer.EnsureVisible ();
		}
	}
}
