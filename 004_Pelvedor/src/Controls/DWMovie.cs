/*
 * Wraps a movie player controller in a vertical linear layout, and each setter pushes its option
 * straight to that player. The control style depends on two flags: ShowFullScreen reads the stored
 * playback-controls flag, but ShowPlaybackControls ignores the full-screen flag. So whichever of
 * the two is set last decides the style. Switching the player in or out of full screen runs on the
 * main thread.
 */
using System;
using CoreGraphics;
using CoreMedia;
using Foundation;
using MediaPlayer;
using ObjCRuntime;
using UIKit;

namespace Pelvedor.Controls
{
	internal class DWMovie : DWLinearLayout
	{
		protected MPMoviePlayerController _player;
		bool _wantsWrapContent;
		string _sourceUrl;
		bool _showPlaybackControls;
		bool _isAutoPlayEnabled;
		bool _showFullScreen;

		protected virtual void Initialize ()
		{
			this.TheOrientation = Orientation.vertical;
		}

		// Dealloc
		protected override void Dispose (bool disposing)
		{		
			// Unregisters this view from the default notification center before the player it
			// observed is released.
			NSNotificationCenter.DefaultCenter.RemoveObserver (this);
			_player.Dispose ();
			base.Dispose (disposing);
		}

		internal virtual string SourceUrl {
			set {
				// Only spaces are escaped, so "my clip.mp4" becomes "my%20clip.mp4"; any other
				// character reaches NSUrl.FromString unchanged.
				_sourceUrl = value.Replace (" ", "%20");
				_player.ContentUrl = NSUrl.FromString (_sourceUrl);
			}
		}

		internal virtual bool IsAutoPlayEnabled {
			set {
				_isAutoPlayEnabled = value;
				if (value) {
					_player.Play ();
				} else {
					_player.Stop ();
				}
			}
		}

		internal virtual bool ShowPlaybackControls {
			set {
				_showPlaybackControls = value;
				// Setting this after ShowFullScreen replaces the Fullscreen style with Embedded or
				// None.
				_player.ControlStyle = value ? MPMovieControlStyle.Embedded : MPMovieControlStyle.None;
			}
		}

		internal virtual bool ShowFullScreen {
			set { 
				_showFullScreen = value;
				// Full screen wins over the playback controls; without it, the stored controls
				// flag picks Embedded or None.
				_player.ControlStyle = value ? MPMovieControlStyle.Fullscreen : (_showPlaybackControls ? MPMovieControlStyle.Embedded : MPMovieControlStyle.None);
			}
		}

		// ========================================
		// Events
		// ========================================

		internal event EventHandler SourceUrlChanged;

		void HandleSourceUrlChanged ()
		{
			// The player's full-screen state is a UIKit change, so it is queued onto the main
			// thread.
			BeginInvokeOnMainThread (() => {
				this.HandleSourceUrlChangedInternal ();
			});
		}

		void HandleSourceUrlChangedInternal ()
		{
			UpdatePlayerInternal ();
		}

		// ========================================
		// Helpers region
		// ========================================

		void UpdatePlayerInternal ()
		{
			// Both directions animate the transition.
			if (_showFullScreen) {
				_player.SetFullscreen (true, true);
			} else {
				_player.SetFullscreen (false, true);
			}
		}

	}
}
