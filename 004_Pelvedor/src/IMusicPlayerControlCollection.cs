using System;
using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The controls of the shared music player's view, as the player drives them.
	/// </summary>
	internal interface IMusicPlayerControlCollection
	{
		DimButtonView DimButton { get; }
		DWImageView AlbumArtworkView { get; }
		UILabel BandNameLabel { get; }
		UILabel TrackNameLabel { get; }
		UILabel AlbumNameLabel { get; }
		UILabel MinutesPlayedLabel { get; }
		UISlider ProgressSlider { get; }
		UISlider SldVolume { get; }
		UIButton TimeElapsedLabel { get; }
		UIButton TimeRemainingLabel { get; }
		UIButton StartAndStopMusic { get; }
		UIButton NextSong { get; }
		UIButton PreviousSong { get; }
		UIButton BuyButton { get; }
		UIButton LikeButton { get; }
		UIButton ShareButton { get; }
		UIButton TwitterButton { get; }
		UIButton FacebookButton { get; }
		UIButton MailButton { get; }
		UIButton BtnVolume { get; }
		UIButton BtnClose { get; }
		UIView MusicControlCollectionView { get; }
		UIView ShareControlCollectionView { get; }
		UIView ShareIndicator { get; }
		UIView ShareSocialNetworksIndicator { get; }
		UIView ShareLabel { get; }

		/// <summary>
		/// The controls that hide when the player has not been used for a while.
		/// </summary>
		List<UIView> AutoHideControls { get; }

		/// <summary>
		/// Shows the auto-hiding controls (fading in over the seconds) and starts the timer that
		/// checks for hiding them.
		/// </summary>
		void StartAutoHideAnimation (PulseTimer timer, double duration);

		/// <summary>
		/// Shows the player over the screen, the screen being screenHeight high.
		/// </summary>
		void ShowMusicControls (nfloat screenHeight);

		void HidePlayerInfo ();

		void ReleaseMusicControls ();
	}
}
