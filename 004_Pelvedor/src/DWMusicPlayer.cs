/*
 * Runs one shared music player overlay that links an audio service to a control collection built
 * by a factory. Audio service events are moved onto the main run loop, where they refresh the
 * labels, the progress slider, the play button image and the artwork. Touches on the controls call
 * back into the service, or start the share, like and purchase mail flows. Show wires both event
 * sets and starts an auto-hide timer; each timer check compares the last recorded action time with
 * a configured timeout. Hide unwires the events, stops the timer and clears the visible flag. The
 * instance is created lazily under a lock, and Release disposes it and clears the reference so the
 * next access builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using MediaPlayer;
using Foundation;
using UIKit;
using CoreGraphics;
using Pelvedor.Services;
using MessageUI;

namespace Pelvedor
{
    class DWMusicPlayer : UIView, IDisposable
    {
        #region Singleton
        /// <summary>
        /// Guards creation and release of the single instance so two threads cannot each build or
        /// dispose their own player.
        /// </summary>
        static object singletonLock = new object();

        static DWMusicPlayer instance;

        /// <summary>
        /// Double-checked lock: the outer null test skips locking once the instance exists, and the
        /// inner test stops a second thread from building another instance after the first has
        /// finished.
        /// </summary>
        internal static DWMusicPlayer SharedPlayer
        {
            get
            {
                if (instance == null)
                {
                    lock (singletonLock)
                    {
                        if (instance == null)
                        {
                            instance = new DWMusicPlayer();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Disposes the instance (timer stopped, both event sets unwired, controls released) and
        /// nulls it, so a later SharedPlayer access builds a new player that reads the parameters
        /// and audio service again.
        /// </summary>
        internal static void Release()
        {
            if (instance != null)
            {
                lock (singletonLock)
                {
                    if (instance != null)
                    {
                        instance.Dispose();
                        instance = null;
                    }
                }
            }
        }
        #endregion

        #region Properties and Fields

        /// <summary>
        /// The service that provides the audio service and simplifies the access of the proxy
        /// </summary>
        Pelvedor.Services.IAudioService audioService;

        /// <summary>
        /// true if the music player is visible
        /// </summary>
        bool isVisible;

        /// <summary>
        /// The <see cref="IMusicPlayerControlCollection"/> which contains all the controls elements.
        /// </summary>
        IMusicPlayerControlCollection controlCollection;

        /// <summary>
        /// The timer used to auto-hide the player.
        /// </summary>
        PulseTimer autoHideTimer;

        /// <summary>
        /// Time of the last user action to determine if the player should auto hide or not
        /// </summary>
        long lastAction;

        /// <summary>
        /// The number of miliseconds until the player auto hides
        /// </summary>
        readonly int autoHideTimeOut;

        /// <summary>
        /// Determines if the volume control slider should be shown in the music player view
        /// </summary>
        readonly bool showVolumeControl;

        /// <summary>
        /// Get the height of the screen being used depending on device orientation.
        /// </summary>
        static nfloat ScreenHeight
        {
            get
            {
                var height = UIScreen.MainScreen.Bounds.Width;
                var width = UIScreen.MainScreen.Bounds.Height;

                // Returns the larger of the two screen bounds dimensions, whatever the
                // orientation; a 320 by 568 screen gives 568 in portrait and in landscape.
                return (height > width ? height : width);
            }
        }

        #endregion

        #region Initialization Methods

        internal static void EnsureVisible()
        {
            SharedPlayer.Show();
        }

        /// <summary>
        /// Order matters here: the service and control collection must exist before any wiring,
        /// autoHideTimeOut must be read before SetupAutoHideTimer derives the timer interval from
        /// it, and showVolumeControl must be set before SetupControlCollection and
        /// WireControlEvents check it.
        /// </summary>
        DWMusicPlayer()
        {
            audioService = Pelvedor.ApplicationContext.AudioService;
            controlCollection = MusicPlayerControlFactory.GetMusicPlayerControls();
            isVisible = false;

            WirePlayerEvents();

            // This dim-button handler is added once, here, and is not part of WireControlEvents,
            // so Hide and Show do not detach or re-attach it.
            controlCollection.DimButton.DimButton.TouchUpInside += (sender, e) => Hide();

            // The timeout is in milliseconds, and 3000 is used when the parameter gives no value;
            // CheckForAutoHide compares elapsed milliseconds against it.
            autoHideTimeOut = Pelvedor.ApplicationContext.CurrentApplication.Parameters.GetValueAsInt("AutoHideValue", 3000);
            showVolumeControl = Pelvedor.ApplicationContext.CurrentApplication.Parameters.GetValueAsBoolean("VolumeControlEnabled");

            SetupControlCollection();
            SetupAutoHideTimer();
            WireControlEvents();
        }

        /// <summary>
        /// Must stay in step with UnwirePlayerEvents: any handler added here and not removed there
        /// stays attached across Hide and Show and runs once more for each extra subscription.
        /// </summary>
        void WirePlayerEvents()
        {
            audioService.CurrentPlaybackTimeChanged += PlayerCurrentPlaybackTimeChanged;
            audioService.PreparedToPlayChanged += PlayerPreparedToPlayChanged;
            audioService.PlayableDurationChanged += PlayerPlayableDurationChanged;
            audioService.LoadStateChanged += PlayerLoadStateChanged;
            audioService.EndPlaybackTimeChanged += PlayerEndPlaybackTimeChanged;
            audioService.DurationBecameAvailable += PlayerDurationBecameAvailable;
            audioService.DurationChanged += PlayerDurationChanged;
            audioService.TrackChanged += TrackChanged;
            audioService.AlbumChanged += AlbumChanged;
        }

        void UnwirePlayerEvents()
        {
            audioService.CurrentPlaybackTimeChanged -= PlayerCurrentPlaybackTimeChanged;
            audioService.PreparedToPlayChanged -=PlayerPreparedToPlayChanged;
            audioService.PlayableDurationChanged -= PlayerPlayableDurationChanged;
            audioService.LoadStateChanged -= PlayerLoadStateChanged;
            audioService.EndPlaybackTimeChanged -= PlayerEndPlaybackTimeChanged;
            audioService.DurationBecameAvailable -= PlayerDurationBecameAvailable;
            audioService.DurationChanged -= PlayerDurationChanged;
            audioService.TrackChanged -= TrackChanged;
            audioService.AlbumChanged -= AlbumChanged;
        }

        void PlayerCurrentPlaybackTimeChanged(object sender, DurationChangedEventArgs e)
        {
            //Recursively addign method to the main queue, Invoke is not working here.
            //When CurrentPlaybackTimeChanged is called from UIThread, BeginInvokeOnMainThread does not work at all.
            NSRunLoop.Main.BeginInvokeOnMainThread(UpdateTimedInformation);
        }

        void PlayerPreparedToPlayChanged(object sender, EventArgs e)
        {
            // Button enabling touches UIKit, so it is queued onto the main run loop rather than
            // run on the thread that raised the event.
            NSRunLoop.Main.BeginInvokeOnMainThread(EnablePlaybackControls);
        }

        void PlayerPlayableDurationChanged(object sender, DurationChangedEventArgs e)
        {
        }

        void PlayerLoadStateChanged(object sender, LoadStateDidChangeEventArgs e)
        {
            //Recursively addign method to the main queue, Invoke is not working here.
            //When LoadStateChanged is called from UIThread, BeginInvokeOnMainThread does not work at all.
            NSRunLoop.Main.BeginInvokeOnMainThread(UpdatePlaybackButtons);
        }

        void PlayerEndPlaybackTimeChanged(object sender, DurationChangedEventArgs e)
        {
        }

        void PlayerDurationBecameAvailable(object sender, DurationAvailableEventArgs e)
        {
        }

        void PlayerDurationChanged(object sender, DurationChangedEventArgs e)
        {
        }

        /// <summary>
        /// Track and album changes both rebuild the whole info block from the service's active
        /// track and album, so the argument is not used.
        /// </summary>
        void TrackChanged(DWTrack obj)
        {
            UpdatePlayerInfo();
        }

        void AlbumChanged(DWAlbum obj)
        {
            UpdatePlayerInfo();
        }

        /// <summary>
        /// Clears the labels to empty text when the track or album is missing, picks artwork from
        /// the track's first disk or the track itself, and ends by pushing the now-playing info
        /// through the audio service.
        /// </summary>
        void UpdatePlayerInfo()
        {
            var track = audioService.ActiveTrack;
            var album = audioService.ActiveAlbum;
            // Distributes is reset first so it ends up true only when the first disk of the new
            // track carries the keyword checked below; otherwise a value from the previous track
            // would remain.
            if (controlCollection.AlbumArtworkView is Pelvedor.MarkedItemView)
            {
                (controlCollection.AlbumArtworkView as Pelvedor.MarkedItemView).Distributes = false;
            }

            controlCollection.BandNameLabel.Text = album == null ? "" : (album.Artists == null ? "" : album.Artists);
            controlCollection.TrackNameLabel.Text = track == null ? "" : track.Name;
            controlCollection.AlbumNameLabel.Text = album == null ? "" : album.Title;

            if (track != null)
            {
                // Runs the like handling with an argument that has no error, so the Like content
                // and the like button match the newly active track.
                LikeCompleted(this, new CompletedEventArgs(null, false));

                string artworkUrl = null;

                // The disk image wins only when the artwork view is a MarkedItemView; for any
                // other view artworkUrl stays null and the track image, or Blank.png, is used
                // instead.
                if (track.Disks != null && track.Disks.Any())
                {
                    var disk = track.Disks.FirstOrDefault();
                    if (controlCollection.AlbumArtworkView is Pelvedor.MarkedItemView)
                    {
                        if (disk != null)
                        {
                            (controlCollection.AlbumArtworkView as Pelvedor.MarkedItemView).Distributes = disk.Keywords.Any(x => string.Compare(x, "national", true) == 0);

                            if (disk.Image != null)
                            {
                                artworkUrl = disk.Image.Path;
                            }
                        }
                    }
                }

                // The URL falls back in this order: first disk image path, then track image path,
                // then Blank.png; the resolved Blank.png image is also the default shown while
                // loading or on failure.
                controlCollection.AlbumArtworkView.SetImageWithUrl(
                        artworkUrl ?? (track.Image == null ? "Blank.png" : track.Image.Path),
                        new ImageLoaderParameters
                        {
                            ThumbnailParameter = MediaSizeParameters.FillSize(controlCollection.AlbumArtworkView),
                            ProcessCachedPartially = true /* better performance for big images */
                        }.SetDefaultImages(Media.ResolveImage("Blank.png")));

            }

            audioService.UpdateNowPlayingInfo();
        }

        /// <summary>
        /// Writes played time to the label and slider, then elapsed and remaining time to the two
        /// time buttons, formatting each as minutes and zero-padded seconds; for 125 s played of
        /// 200 s this gives 2:05 elapsed and 1:15 remaining.
        /// </summary>
        void UpdateTimedInformation()
        {
            // current playback time
            var remainingMinutes = 0;
            var remainingSeconds = 0;
            var minutes = 0;
            var seconds = 0;

            // Both values are truncated to whole seconds, so 59.9 s of playback shows as 0:59.
            var currentPlaybackTime = (int) audioService.CurrentPlaybackTime;
            var duration = (int) audioService.Duration;
            
            if (currentPlaybackTime > 0)
            {
                // Each playback tick with a positive time also runs the auto-hide check, so the
                // player can hide during playback without a separate timer firing.
                CheckForAutoHide();

                seconds = (int) audioService.CurrentPlaybackTime;
                minutes = seconds / 60;
                seconds = seconds % 60;
                controlCollection.MinutesPlayedLabel.Text = string.Format("{0:0}:{1:00}", minutes, seconds);

                // Slider position is the fraction played, for example 60 / 240 = 0.25; the slider
                // is left alone while the user is touching it so a drag is not overwritten.
                var value = (float)currentPlaybackTime / duration;
                if (!controlCollection.ProgressSlider.IsTouchInside)
                    controlCollection.ProgressSlider.SetValue(value, false, true);
            }
            else
            {
                controlCollection.MinutesPlayedLabel.Text = "0:00";
                if (!controlCollection.ProgressSlider.IsTouchInside)
                    controlCollection.ProgressSlider.SetValue(0, false, true);
            }

            // time elapsed and remaining time
            if (duration > 0)
            {
                // Remaining time is the whole-second duration minus the truncated current time,
                // for example 200 - 125 = 75.
                remainingSeconds = duration - (int)audioService.CurrentPlaybackTime;

                // A time button that is being touched keeps its current title, in the same way the
                // progress slider is skipped during a drag.
                if (!controlCollection.TimeElapsedLabel.IsTouchInside)
                {
                    seconds = (int) audioService.CurrentPlaybackTime;
                    minutes = seconds/60;
                    seconds = seconds%60;
                    controlCollection.TimeElapsedLabel.SetTitle(string.Format("{0:0}:{1:00}", minutes, seconds),
                        UIControlState.Normal);
                }

                if (!controlCollection.TimeRemainingLabel.IsTouchInside)
                {
                    // 75 remaining seconds split into 1 minute and 15 seconds and show as 1:15.
                    remainingMinutes = remainingSeconds / 60;
                    remainingSeconds = (remainingSeconds % 60);
                    controlCollection.TimeRemainingLabel.SetTitle(string.Format("{0:0}:{1:00}", remainingMinutes, remainingSeconds),
                        UIControlState.Normal);
                }
            }
        }

        /// <summary>
        /// Chooses the play button image from the service load state: exactly Playable shows Start,
        /// while Playthroughok or any state containing the Playthroughok, Playable or Stalled bits
        /// shows Stop; any other state leaves the image as it is.
        /// </summary>
        void UpdatePlaybackButtons()
        {
            /*
            LoadStatePlaythrough: The media data can be played through to the end without playback having to stall
               to load more data.

               Example: It’s a 60-seconds “heavy metal” song, you start to listen to it & since it’s short, within
                few seconds of starting to listen to it most of the data loads rapidly in the background (playback
                    once start will stall a couple of times ‘cause it needs to load more data) but it’s a short /
                    small file & initially all the data is going to be “loaded” within a few seconds, OR just seconds.
            So PlayableDuration is probably going to end up being equal to Duration at the beginning.

             LoadStatePlayable: The media data is expected to be playable, but whether or not the playback may have
             to be stopped until more data is loaded is currently unknown.

             Example: It’s a 5 hours “romantic piano composition by J.S.Bach” MIDI of some sort & you start to listen
             to it, at some point you may (or may not) go to the next song but because it’s so long most of data is
             unlikely to be preloaded & is playing for a long time (5 hours in fact) so ‘cause of the internet
             connection speed you may find that in the middle (or anywhere) the music stops because it needs to load
             more of the stream.
             At the beginning (if you don’t fast forward) PlayableDuration & Duration may or may not be equal …

             LoadStateStalled: The player has loaded some data, but has had to stall and wait for more to become
             available before resuming playback.

             Example: The song (50 seconds) has started to play, you heard the first 25, now the playback has stopped
             & before it’s resumed the LoadStateChanged notification was raised with LoadState Value
             equal to LoadStateStalled.
             Because it wasn’t ready the moment you wanted to actually listen to it & even though you may pause the
             playback before it has loaded up to the required point it will be considered stalled & not playable.

            LoadStateUnknown: No information on state is available. It is not playable.
            */

            if (audioService.LoadState == LoadState.Playable)
            {
                // This tests equality, so a combined state such as Playable with Stalled does not
                // match here and falls through to the flag tests below.
                controlCollection.StartAndStopMusic.SetImage(UIImage.FromBundle("Start"), UIControlState.Normal);
            }
            // consider the player is ready to play when we temporary lost internet (wrong, but will go on) and status becomes PlaythroughOK also
            // so (LoadState == LoadState.Stalled)
            else if (audioService.LoadState == LoadState.Playthroughok ||
                     // in our case InterleavedAndPlaythroughOK/PlaythroughOK are the same 
                (audioService.LoadState & (LoadState.Playthroughok)) > 0 ||
                     // MusicPlayer doesn't play the track that is being cached. When the track is being cached the status is Playable|Stalled
                ((audioService.LoadState & (LoadState.Playable | LoadState.Stalled)) > 0))
            {
                controlCollection.StartAndStopMusic.SetImage(UIImage.FromBundle("Stop"), UIControlState.Normal);
            }
        }

        void UpdateNowPlayingInfo(DWTrack track, DWAlbum album)
        {
        }

        /// <summary>
        /// Disables the action buttons and hides the music, share and indicator views;
        /// EnablePlaybackControls does not undo all of it.
        /// </summary>
        void DisablePlaybackControls()
        {
            controlCollection.BuyButton.Enabled = false;
            controlCollection.LikeButton.Enabled = false;
            controlCollection.MailButton.Enabled = false;
            controlCollection.MusicControlCollectionView.Hidden = true;
            controlCollection.ShareControlCollectionView.Hidden = true;
            controlCollection.ShareIndicator.Hidden = true;
            controlCollection.ShareLabel.Hidden = true;
            controlCollection.ShareSocialNetworksIndicator.Hidden = true;
            controlCollection.StartAndStopMusic.Enabled = false;
            controlCollection.TimeElapsedLabel.Enabled = false;
            controlCollection.TimeRemainingLabel.Enabled = false;
            controlCollection.TwitterButton.Enabled = false;
            controlCollection.FacebookButton.Enabled = false;
        }

        /// <summary>
        /// Enables a subset of what DisablePlaybackControls turns off: the Buy button stays as it
        /// is, and the hidden collection views, share label and indicators are not shown again.
        /// </summary>
        void EnablePlaybackControls()
        {
            controlCollection.LikeButton.Enabled = true;
            controlCollection.MailButton.Enabled = true;
            controlCollection.StartAndStopMusic.Enabled = true;
            controlCollection.TimeElapsedLabel.Enabled = true;
            controlCollection.TimeRemainingLabel.Enabled = true;
            controlCollection.TwitterButton.Enabled = true;
            controlCollection.FacebookButton.Enabled = true;
        }

        /// <summary>
        /// Must run before WireControlEvents, because the volume button handler is attached only
        /// when showVolumeControl is true.
        /// </summary>
        void SetupControlCollection()
        {
            if (showVolumeControl)
            {
                // when the volume control should be visible, simply making it visible does the trick.
                controlCollection.SldVolume.Hidden = false;
                controlCollection.BtnVolume.Hidden = false;
            }
            else
            {
                // when the volume control should not be visible, it should also be removed from the list of controls which should be auto-hidden
                controlCollection.SldVolume.Hidden = true;
                controlCollection.BtnVolume.Hidden = true;
                controlCollection.AutoHideControls.Remove(controlCollection.SldVolume);
                controlCollection.AutoHideControls.Remove(controlCollection.BtnVolume);
            }
        }

        void SetupAutoHideTimer()
        {
            // The interval is nine tenths of the timeout, 0.9 × 3000 = 2700 ms by default, and
            // AutoReset is off, so the timer fires once for each start and is restarted through
            // StartAutoHideAnimation.
            autoHideTimer = new PulseTimer((double)9 / 10 * autoHideTimeOut)
            {
                AutoReset = false
            };

            // The handler only checks; whether the player hides depends on the time since
            // lastAction, not on the timer firing.
            autoHideTimer.Elapsed += CheckForAutoHide;
        }

        /// <summary>
        /// Hides the player when more than autoHideTimeOut milliseconds have passed since the last
        /// recorded action, otherwise restarts the auto-hide animation with 1.0. A lastAction of
        /// 3500 ms ago against 3000 hides it, and one of 1200 ms ago restarts it.
        /// </summary>
        void CheckForAutoHide()
        {
            // The check runs synchronously on the main run loop because it reads UI state and may
            // call Hide, which tears down controls.
            NSRunLoop.Main.InvokeOnMainThread(() =>
                {
                    // first check if there's a last action, so there was actually an action since last auto-hide (meaning we'd need to start over with the timer)
                    if (lastAction != 0)
                    {
                        // if (currentTimestamp - lastActionTimestamp) > autoHideTimeOut then it should be hidden.
                        if (((DateTime.UtcNow.ToTicks() - lastAction) / TimeSpan.TicksPerMillisecond) > autoHideTimeOut)
                        {
                            Hide();
                        }
                        else
                        {
                            // if it should not be hidden yet, restart the timer
                            controlCollection.StartAutoHideAnimation(autoHideTimer, 1.0);
                        }
                    }
                });
        }

        /// <summary>
        /// Adapter matching the timer's Elapsed signature; it forwards to the parameterless check.
        /// </summary>
        void CheckForAutoHide(object sender, PulseTimerElapsedEventArgs e)
        {
            CheckForAutoHide();
        }

        /// <summary>
        /// Stored as ticks; CheckForAutoHide divides the tick difference by
        /// TimeSpan.TicksPerMillisecond to compare it with the millisecond timeout.
        /// </summary>
        void UpdateLastAction()
        {
            lastAction = DateTime.UtcNow.ToTicks();
        }

        /// <summary>
        /// Show calls UnwireControlEvents before this, so each handler ends up attached once even
        /// after repeated Show calls.
        /// </summary>
        void WireControlEvents()
        {
            controlCollection.StartAndStopMusic.TouchUpInside += btnPlayPauseClicked;
            controlCollection.NextSong.TouchUpInside += btnNextClicked;
            controlCollection.PreviousSong.TouchUpInside += btnPreviousClicked;
            // The volume button handler follows the same condition here and in
            // UnwireControlEvents, so the add and remove stay paired.
            if (showVolumeControl)
            {
                controlCollection.BtnVolume.TouchUpInside += btnVolumeClicked;
            }
            controlCollection.LikeButton.TouchUpInside += btnLikeClicked;
            controlCollection.BuyButton.TouchUpInside += btnBuyClicked;
            controlCollection.BtnClose.TouchUpInside += btnCloseClicked;
            controlCollection.ShareButton.TouchUpInside += btnShareClicked;
            controlCollection.TwitterButton.TouchUpInside += btnShareViaTwitterClicked;
            controlCollection.FacebookButton.TouchUpInside += btnShareViaFacebookClicked;
            controlCollection.MailButton.TouchUpInside += btnShareViaMailClicked;
            controlCollection.ProgressSlider.ValueChanged += sldProgressValueChanged;
            controlCollection.SldVolume.ValueChanged += sldVolumeValueChanged;
            controlCollection.SldVolume.TouchUpInside += sldVolumeTouchUp;
            controlCollection.SldVolume.TouchUpOutside += sldVolumeTouchUp;
        }

        /// <summary>
        /// Mirror of WireControlEvents; removing a handler that is not attached does nothing, which
        /// lets Show unwire before it wires.
        /// </summary>
        void UnwireControlEvents()
        {
            controlCollection.StartAndStopMusic.TouchUpInside -= btnPlayPauseClicked;
            controlCollection.NextSong.TouchUpInside -= btnNextClicked;
            controlCollection.PreviousSong.TouchUpInside -= btnPreviousClicked;
            if (showVolumeControl)
            {
                controlCollection.BtnVolume.TouchUpInside -= btnVolumeClicked;
            }
            controlCollection.LikeButton.TouchUpInside -= btnLikeClicked;
            controlCollection.BuyButton.TouchUpInside -= btnBuyClicked;
            controlCollection.BtnClose.TouchUpInside -= btnCloseClicked;
            controlCollection.ShareButton.TouchUpInside -= btnShareClicked;
            controlCollection.TwitterButton.TouchUpInside -= btnShareViaTwitterClicked;
            controlCollection.FacebookButton.TouchUpInside -= btnShareViaFacebookClicked;
            controlCollection.MailButton.TouchUpInside -= btnShareViaMailClicked;
            controlCollection.ProgressSlider.ValueChanged -= sldProgressValueChanged;
            controlCollection.SldVolume.ValueChanged -= sldVolumeValueChanged;
            controlCollection.SldVolume.TouchUpInside -= sldVolumeTouchUp;
            controlCollection.SldVolume.TouchUpOutside -= sldVolumeTouchUp;
        }
        #endregion

        #region UI actions and events

        /// <summary>
        /// Teardown is passed to the After extension with 2 instead of running inline; isVisible
        /// stays true until that action runs, so Show returns early during that window.
        /// </summary>
        internal void Hide()
        {
            new Action(() =>
            {
                // Both event sets are detached, so service updates and control touches stop
                // reaching this player until Show wires them again.
                UnwirePlayerEvents();
                UnwireControlEvents();
                
                autoHideTimer.Stop();

                controlCollection.HidePlayerInfo();

                isVisible = false;
            }).After(2);
        }

        /// <summary>
        /// No-op when already visible. Otherwise it lays out the controls for the larger screen
        /// dimension, refreshes the track info, re-attaches both event sets and starts the
        /// auto-hide animation from 0.
        /// </summary>
        void Show()
        {
            if (isVisible)
                return;

            // ScreenHeight gives the larger screen dimension, so the value does not depend on
            // orientation.
            controlCollection.ShowMusicControls(ScreenHeight);

            UpdatePlayerInfo();

            // Unwire then wire, so a handler still attached from earlier is not added a second
            // time.
            UnwireControlEvents();
            WireControlEvents();

            UnwirePlayerEvents();
            WirePlayerEvents();

            // lastAction is updated only when the timer is already enabled; until a later
            // UpdateLastAction call stores a non-zero value, CheckForAutoHide does nothing.
            if (autoHideTimer.Enabled)
            {
                UpdateLastAction();
            }

            // Sets the player as the timer's ControlToExecuteMethodOn before the animation starts
            // the timer.
            autoHideTimer.ControlToExecuteMethodOn = this;

            controlCollection.StartAutoHideAnimation(autoHideTimer, 0);

            isVisible = true;
        }

        /// <summary>
        /// Does nothing when the device cannot send mail. Otherwise it presents a composer with
        /// localized subject and body, locks orientation on the visible controller, and on Finished
        /// dismisses the composer, logs the result and unlocks orientation.
        /// </summary>
        void ShareViaMail()
        {
            // Without this check, creating and presenting the composer would be attempted on a
            // device that has no mail account set up.
            if (MFMailComposeViewController.CanSendMail)
            {
                using (var composer = new MFMailComposeViewController())
                {
                    composer.SetToRecipients(null);
                    composer.SetSubject(string.Format(ApplicationContext.CurrentApplication.Localize("student.drataren.mopmusic.sharing.email.subject"),
                        ApplicationContext.CurrentApplication.Localize("student.drataren.client.title")));
                    composer.SetMessageBody(string.Format(ApplicationContext.CurrentApplication.Localize("student.drataren.mopmusic.sharing.email.body"),
                        ApplicationContext.CurrentApplication.Localize("student.drataren.client.title")), false /* HTML */);

                    var controller = ApplicationContext.ApplicationView.VisibleViewController;
                    ApplicationContext.LockOrientation(controller);
                    // The completion flips the share button's interaction flag once the composer
                    // is on screen; btnShareViaMailClicked flips it again after this method
                    // returns.
                    ApplicationContext.ApplicationView.PresentViewController(composer, true,
                        () =>
                    {
                        UpdateShareButton();
                    });

                    // currentTrack is set further down only when the analytics parameter is on,
                    // and Finished reads it when it fires, so results are logged against a track
                    // only in that case.
                    DWTrack currentTrack = null;
                    // The track is copied before dismissal starts, because currentTrack is cleared
                    // right after DismissViewController is called and before its completion runs.
                    composer.Finished += (sender, oc) =>
                        {
                            var track = currentTrack;
                            oc.Controller.DismissViewController(true, () =>
                            {
                                if (track != null)
                                {
                                    switch (oc.Result)
                                    {
                                        case MFMailComposeResult.Saved:
                                            track.LogActivity("student.drataren.mopmusic.sharing.email.saved");
                                            break;
                                        case MFMailComposeResult.Cancelled:
                                            track.LogActivity("student.drataren.mopmusic.sharing.email.cancelled");
                                            break;
                                        case MFMailComposeResult.Failed:
                                            track.LogActivity("student.drataren.mopmusic.sharing.email.failed");
                                            break;
                                        case MFMailComposeResult.Sent:
                                            track.LogActivity("student.drataren.mopmusic.sharing.email.sent");
                                            break;
                                    }
                                }
                            });
                            // Orientation is unlocked for the same controller that was locked
                            // before presenting, not for whatever is visible now.
                            ApplicationContext.UnlockOrientation(controller);
                            currentTrack = null;
                        };

                    // The track is recorded and logged as an email share only when this parameter
                    // is true, so the result logging in Finished depends on it too.
                    if (ApplicationContext.CurrentApplication.Parameters.GetValueAsBoolean("AnalyticsGoogleOverrideCampaignParameters"))
                    {
                        var track = audioService.ActiveTrack;
                        if (track != null)
                        {
                            currentTrack = track;
                            track.LogActivity("student.drataren.mopmusic.sharing.email");

                            // log as share
                            PelveDor.Controllers.GoogleAnalyticsTracker.LogAction("MusicPlayerShare",
                                "EMail",
                                "DWTrack", track.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs a Twitter share when the analytics parameter is on, builds the message from the
        /// localized Twitter.DefaultText template and hands it to the share service.
        /// </summary>
        void ShareViaTwitter()
        {
            var track = audioService.ActiveTrack;

            if (ApplicationContext.CurrentApplication.Parameters.GetValueAsBoolean("AnalyticsGoogleOverrideCampaignParameters"))
            {
                if (track != null)
                {
                    // log as share
                    PelveDor.Controllers.GoogleAnalyticsTracker.LogAction("MusicPlayerShare",
                        "Twitter",
                        "DWTrack", track.Id);
                }
            }

            // message starts null, so the next line always reads the default text parameter.
            string message = null;
            var album = audioService.ActiveAlbum;
            // Label is the album's record label, then its artists, or the track Id when there is
            // no album.
            var label = album != null ? (album.RecordLabel ?? album.Artists) :  /* some default */ track.Id;

            message = string.IsNullOrEmpty(message) ? ApplicationContext.CurrentApplication.Parameters.GetValueAsLocalizedString("Twitter.DefaultText") : message;
            // An empty or missing default text sends null to the share service instead of an
            // applied template.
            message = !string.IsNullOrEmpty(message) ? AM.ApplyTextTemplate(message, track, album, label) : null;

            IoC.ServiceLocator.Get<IShareService>().ShareWithTwitter(message, null);
        }

        /// <summary>
        /// Same flow as ShareViaTwitter, using the Facebook.DefaultText template and the Facebook
        /// share call.
        /// </summary>
        void ShareViaFacebook()
        {
            var track = audioService.ActiveTrack;

            if (ApplicationContext.CurrentApplication.Parameters.GetValueAsBoolean("AnalyticsGoogleOverrideCampaignParameters"))
            {
                if (track != null)
                {
                    // log as share
                    PelveDor.Controllers.GoogleAnalyticsTracker.LogAction("MusicPlayerShare",
                        "Facebook",
                        "DWTrack", track.Id);
                }
            }

            string message = null;
            var album = audioService.ActiveAlbum;
            var label = album != null ? (album.RecordLabel ?? album.Artists) :  /* some default */ track.Id;

            message = string.IsNullOrEmpty(message) ? ApplicationContext.CurrentApplication.Parameters.GetValueAsLocalizedString("Facebook.DefaultText") : message;
            message = !string.IsNullOrEmpty(message) ? AM.ApplyTextTemplate(message, track, album, label) : null;

            IoC.ServiceLocator.Get<IShareService>().ShareWithFacebook(message, null, null);
        }

        /// <summary>
        /// additional is added to the stored counter for display only: a counter of 4 with
        /// additional 1 shows "Like (5)". A true Liked flag replaces the title with "Liked" and
        /// turns off interaction.
        /// </summary>
        void UpdateLikeButton(int additional = 0)
        {
            var track = audioService.ActiveTrack;
            if (track != null)
            {
                // LikeCounter is read as an NSNumber on the track's custom data.
                var count = (track.CustomDataCollection.ValueForKey(new NSString("LikeCounter")) as NSNumber).Int32Value;
                controlCollection.LikeButton.SetTitle(string.Format("Like ({0})", count + additional),
                    UIControlState.Normal);

                if (track.CustomDataCollection.ValueForKey(new NSString("Liked")) != null)
                {
                    var liked = (track.CustomDataCollection.ValueForKey(new NSString("Liked")) as NSNumber).BoolValue;
                    // Interaction stays on only while Liked is false; with no Liked key the
                    // current setting is left unchanged.
                    controlCollection.LikeButton.UserInteractionEnabled = liked == false;
                    if (liked == true)
                    {
                        controlCollection.LikeButton.SetTitle("Liked",
                                UIControlState.Normal);
                    }
                }
            }
            else
            {
                // With no active track the button is reset to plain "Like" and cannot be tapped.
                controlCollection.LikeButton.UserInteractionEnabled = false;
                controlCollection.LikeButton.SetTitle("Like",
                        UIControlState.Normal);
            }
        }

        /// <summary>
        /// Toggles instead of setting a value, so each call flips the state; every path that calls
        /// it changes the result, including play, next, previous, the share buttons and the mail
        /// composer completion.
        /// </summary>
        void UpdateShareButton()
        {
            controlCollection.ShareButton.UserInteractionEnabled = !controlCollection.ShareButton.UserInteractionEnabled;
        }

        /// <summary>
        /// Pauses while playing; when paused or stopped it resumes the active track or, if there is
        /// none, starts the first loaded track. Other playback states are ignored.
        /// </summary>
        void btnPlayPauseClicked(object sender, EventArgs e)
        {
            if (audioService.PlaybackState == PlaybackState.Playing)
            {
                audioService.Pause();
            }
            else if (audioService.PlaybackState == PlaybackState.Paused || audioService.PlaybackState == PlaybackState.Stopped)
            {
                // begin playback on audio service
                if (audioService.ActiveTrack == null)
                {
                    // Loads one page of 5 tracks and uses the first; if the page is empty nothing
                    // starts playing.
                    var list = ApplicationContext.GetService<DWTrackList>();
                    list.Load(ListTargets.Tracks(), ListPageParameters.PageSize(5));

                    if (list.CurrentBlock.Items.Any())
                    {
                        var track = list.CurrentBlock.Items.First();

                        // The album is the track's parent item when that is a DWAlbum, else null.
                        var album = track.SuperItem as DWAlbum;

                        var albumList = ApplicationContext.GetService<DWAlbumList>(DWAlbumList.ItemIdForMusicPlayer);
                        albumList.Load(ListTargets.Items(album), ListPageParameters.PageNumber(1));

                        // A null album is replaced by the music-player album service only when the
                        // album list load returned items; otherwise Play gets a null album.
                        if (album == null && albumList.CurrentBlock.Items.Any())
                        {
                            album = ApplicationContext.GetService<DWAlbum>(DWAlbum.ItemIdForMusicPlayer);
                            ApplicationContext.AssociateItemWithSystem(album);
                        }

                        audioService.Play(track, album);
                    }
                }
                else
                {
                    // Resuming an existing track also refreshes the like button and flips the
                    // share button's interaction flag.
                    audioService.Play();
                    UpdateLikeButton();
                    UpdateShareButton();
                }
            }
        }

        void btnNextClicked(object sender, EventArgs e)
        {
            audioService.Next();
            UpdateLikeButton();
            UpdateShareButton();
        }

        void btnPreviousClicked(object sender, EventArgs e)
        {
            audioService.Previous();
            UpdateLikeButton();
            UpdateShareButton();
        }

        /// <summary>
        /// Toggles the volume slider and keeps AutoHideControls in step, so a hidden slider is not
        /// part of the auto-hide animation.
        /// </summary>
        void btnVolumeClicked(object sender, EventArgs e)
        {
            if (controlCollection.SldVolume.Hidden == false)
            {
                controlCollection.SldVolume.Hidden = true;
                controlCollection.AutoHideControls.Remove(controlCollection.SldVolume);
            }
            else
            {
                controlCollection.SldVolume.Hidden = false;
                controlCollection.AutoHideControls.Add(controlCollection.SldVolume);
                // Showing the slider restarts the auto-hide animation with 1.9, so it includes the
                // newly added slider.
                controlCollection.StartAutoHideAnimation(autoHideTimer, 1.9);
            }
        }

        /// <summary>
        /// Shows the count plus one right away, adjusts the track's existing Like content, then
        /// sends the like request with LikeCompleted as the callback.
        /// </summary>
        void btnLikeClicked(object sender, EventArgs e)
        {
            var track = audioService.ActiveTrack;
            if (track != null)
            {
                // The displayed count is one higher before the request finishes; LikeCompleted
                // refreshes it from the stored values afterwards.
                UpdateLikeButton(1);

                var like = track.SuperContentOfThisType<Like>();
                if (like != null)
                {
                    var likeObj = new Like();
                    like.MoveItemBeforeAnotherInSameParent(likeObj);
                }

                // The request identifies the item by track Id, instance identifier and the type
                // name "track".
                DWExtLike.Like(track.Id, track.InstanceIdentifier, "track", LikeCompleted);
            }
        }

        /// <summary>
        /// Logs the buy activity. When the track has no ILike key, it increments ILikeCounter (1
        /// when missing, 3 → 4 otherwise) and presents a prefilled purchase mail from the
        /// controller that presents the visible one.
        /// </summary>
        void btnBuyClicked(object sender, EventArgs e)
        {
            var track = audioService.ActiveTrack;
            if (track != null)
            {
                track.LogActivity("student.drataren.mopmusic.buyinfomation");

                if (!track.CustomDataCollection.ContainsKey(new NSString("ILike")))
                {
                    // The counter is read as an NSNumber; a missing key starts the count at 1.
                    var value = track.CustomDataCollection.ContainsKey(new NSString("ILikeCounter")) ? (track.CustomDataCollection.ValueForKey(new NSString("ILikeCounter")) as NSNumber).Int32Value + 1 : 1;

                    (track.CustomDataCollection as global::Foundation.NSDictionary).SetValueForKey(new NSNumber(value), new NSString("ILikeCounter"));
                    MessageUI.MFMailComposeViewController mailController = new MessageUI.MFMailComposeViewController();
                    mailController.SetSubject("Alert for song purchase!");
                    mailController.SetMessageBody("I like " + audioService.ActiveAlbum.Title + " by " + audioService.ActiveAlbum.Artists + " -> Title: " + track.Name, false);
                    mailController.SetToRecipients(new string[] { "music@shop.example" });

                    var controller = ApplicationContext.ApplicationView.VisibleViewController;
                    ApplicationContext.LockOrientation(controller);

                    // Orientation stays locked from here until the composer's Finished handler
                    // unlocks the same controller.
                    controller.PresentingViewController.PresentViewController(mailController, true, null);

                    mailController.Finished += (object s, MFComposeResultEventArgs oc) => {
                        oc.Controller.DismissViewController(true, null);
                        ApplicationContext.UnlockOrientation(controller);
                    };
                }
            }
        }

        /// <summary>
        /// Hide is deferred through After, while Stop is called right away, so playback ends before
        /// the controls are torn down.
        /// </summary>
        void btnCloseClicked(object sender, EventArgs e)
        {
            Hide();
            audioService.Stop();
        }

        /// <summary>
        /// Toggles the share row: when all three share buttons are hidden it shows the available
        /// ones and lays them out from left to right, otherwise it hides all three.
        /// </summary>
        void btnShareClicked(object sender, EventArgs e)
        {
            // The first of a pair of toggles; each share target handler flips the share button
            // back after sharing.
            UpdateShareButton();

            // Play and pause are blocked while the share row is open; each share target handler
            // turns them back on.
            controlCollection.StartAndStopMusic.UserInteractionEnabled = false;

            controlCollection.ShareSocialNetworksIndicator.Hidden = !controlCollection.ShareSocialNetworksIndicator.Hidden;

            // Layout starts 30 points right of the share button: a share button ending at x = 100
            // puts the first visible button at x = 130.
            var availablePixelEntryPoint = (float)controlCollection.ShareButton.Frame.Right + 30;
            CGRect frame;

            // The row counts as closed only when all three buttons are hidden; any visible button
            // makes this tap close the row instead.
            if (controlCollection.TwitterButton.Hidden == true && controlCollection.FacebookButton.Hidden == true && controlCollection.MailButton.Hidden == true)
            {
                if (ApplicationContext.IsSharingServiceAvailable(amService.Twitter))
                {
                    controlCollection.TwitterButton.Hidden = false;
                }
                if (ApplicationContext.IsSharingServiceAvailable(amService.Facebook))
                {
                    controlCollection.FacebookButton.Hidden = false;
                }
                controlCollection.MailButton.Hidden = false;

                // Each placed button moves the next start to its own right edge plus 30: Twitter
                // at 130 and 40 wide ends at 170, so Facebook starts at 200.
                if (ApplicationContext.IsSharingServiceAvailable(amService.Twitter))
                {
                    frame = controlCollection.TwitterButton.Frame;
                    frame.Location = new CGPoint(availablePixelEntryPoint, frame.Top);
                    controlCollection.TwitterButton.Frame = frame;
                    availablePixelEntryPoint = (float)controlCollection.TwitterButton.Frame.Right + 30;
                }

                if (ApplicationContext.IsSharingServiceAvailable(amService.Facebook))
                {
                    frame = controlCollection.FacebookButton.Frame;
                    frame.Location = new CGPoint(availablePixelEntryPoint, frame.Top);
                    controlCollection.FacebookButton.Frame = frame;
                    availablePixelEntryPoint = (float)controlCollection.FacebookButton.Frame.Right + 30;
                }

                frame = controlCollection.MailButton.Frame;
                frame.Location = new CGPoint(availablePixelEntryPoint, frame.Top);
                controlCollection.MailButton.Frame = frame;

                // Both indicators get a fixed centre value chosen by whether the screen is Retina.
                controlCollection.ShareSocialNetworksIndicator.SetCenter(ApplicationContext.IsRetina ? 400 : 360);
                controlCollection.ShareIndicator.SetCenter(ApplicationContext.IsRetina ? 400 : 360);
            }
            else
            {
                // Closing only hides the buttons; the positions stay as laid out and are
                // recomputed the next time the row opens.
                controlCollection.TwitterButton.Hidden = true;
                controlCollection.FacebookButton.Hidden = true;
                controlCollection.MailButton.Hidden = true;
            }
        }

        /// <summary>
        /// Toggles the player between Show and Hide based on isVisible.
        /// </summary>
        void btnShowClicked(object sender, EventArgs e)
        {
            if (!isVisible)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Hides the share buttons, centres the indicator at half of the rightmost right edge plus
        /// 30, shares through Twitter, then flips the share button state and re-enables play and
        /// pause.
        /// </summary>
        void btnShareViaTwitterClicked(object sender, EventArgs e)
        {
            // Each available service overwrites this value, so the last one checked (Mail) sets
            // the final edge. Mail ending at 260 gives 290, and the indicator centre becomes 145.
            var availablePixelEntryPoint = controlCollection.ShareButton.Frame.Right + 30;
            controlCollection.TwitterButton.Hidden = true;
            if (ApplicationContext.IsSharingServiceAvailable(amService.Facebook))
            {
                availablePixelEntryPoint = controlCollection.FacebookButton.Frame.Right + 30;
                controlCollection.FacebookButton.Hidden = true;
            }
            if (ApplicationContext.IsSharingServiceAvailable(amService.Mail))
            {
                availablePixelEntryPoint = controlCollection.MailButton.Frame.Right + 30;
                controlCollection.MailButton.Hidden = true;
            }
            controlCollection.ShareSocialNetworksIndicator.SetCenter((float)availablePixelEntryPoint / 2);
            ShareViaTwitter();
            UpdateShareButton();
            controlCollection.StartAndStopMusic.UserInteractionEnabled = true;
        }

        /// <summary>
        /// Same flow as the Twitter handler, with Facebook as the tapped button; the last available
        /// service among Twitter and Mail sets the indicator centre.
        /// </summary>
        void btnShareViaFacebookClicked(object sender, EventArgs e)
        {
            var availablePixelEntryPoint = controlCollection.ShareButton.Frame.Right + 30;
            controlCollection.FacebookButton.Hidden = true;
            if (ApplicationContext.IsSharingServiceAvailable(amService.Twitter))
            {
                availablePixelEntryPoint = controlCollection.TwitterButton.Frame.Right + 30;
                controlCollection.TwitterButton.Hidden = true;
            }
            if (ApplicationContext.IsSharingServiceAvailable(amService.Mail))
            {
                availablePixelEntryPoint = controlCollection.MailButton.Frame.Right + 30;
                controlCollection.MailButton.Hidden = true;
            }
            controlCollection.ShareSocialNetworksIndicator.SetCenter((float)availablePixelEntryPoint / 2);
            ShareViaFacebook();
            UpdateShareButton();
            controlCollection.StartAndStopMusic.UserInteractionEnabled = true;
        }

        /// <summary>
        /// Same flow as the Twitter handler for Mail: with Twitter ending at 180 and Facebook at
        /// 260, the edge becomes 290 and the indicator centre 145 before the mail composer opens.
        /// </summary>
        void btnShareViaMailClicked(object sender, EventArgs e)
        {
            var availablePixelEntryPoint = controlCollection.ShareButton.Frame.Right + 30;
            controlCollection.MailButton.Hidden = true;
            if (ApplicationContext.IsSharingServiceAvailable(amService.Twitter))
            {
                availablePixelEntryPoint = controlCollection.TwitterButton.Frame.Right + 30;
                controlCollection.TwitterButton.Hidden = true;
            }
            if (ApplicationContext.IsSharingServiceAvailable(amService.Facebook))
            {
                availablePixelEntryPoint = controlCollection.FacebookButton.Frame.Right + 30;
                controlCollection.FacebookButton.Hidden = true;
            }
            controlCollection.ShareSocialNetworksIndicator.SetCenter((float)availablePixelEntryPoint / 2);
            ShareViaMail();
            UpdateShareButton();
            controlCollection.StartAndStopMusic.UserInteractionEnabled = true;
        }

        /// <summary>
        /// Seeks only while the slider is being touched, so programmatic SetValue calls from
        /// UpdateTimedInformation do not loop back into a seek.
        /// </summary>
        void sldProgressValueChanged(object sender, EventArgs e)
        {
            if ((controlCollection.ProgressSlider.IsTouchInside) &&
                    null != audioService.Duration)
            {
                var duration = (int)audioService.Duration;
                // Converts the slider fraction into whole seconds of the truncated duration: 0.5
                // of 240 s seeks to 120 s.
                var seconds = (int)(duration * controlCollection.ProgressSlider.Value);

                audioService.CurrentPlaybackTime = seconds;
            }
        }

        /// <summary>
        /// Moving the volume slider starts playback when the service is not playing, then applies
        /// the slider value as the volume.
        /// </summary>
        void sldVolumeValueChanged(object sender, EventArgs e)
        {
            if (audioService.PlaybackState != PlaybackState.Playing)
            {
                audioService.Play();
            }

            audioService.Volume = controlCollection.SldVolume.Value;
        }

        /// <summary>
        /// Touch-up, inside or outside the slider, applies the final slider value again without the
        /// play check.
        /// </summary>
        void sldVolumeTouchUp(object sender, EventArgs e)
        {
            audioService.Volume = controlCollection.SldVolume.Value;
        }

        /// <summary>
        /// Acts only when the active track has no true Liked flag. It deletes any existing Like
        /// content, and when the result has no error it sets Liked to true and adds a new Like;
        /// either way the button is then refreshed.
        /// </summary>
        void LikeCompleted(object sender, CompletedEventArgs e)
        {
            var track = audioService.ActiveTrack;
            if (track != null)
            {
                // A missing Liked key counts as not liked.
                var liked = (track.CustomDataCollection.ValueForKey(new NSString("Liked")) != null) ? (track.CustomDataCollection.ValueForKey(new NSString("Liked")) as NSNumber).BoolValue : false;
                if (!liked)
                {
                    var like = track.SuperContentOfThisType<Like>();
                    if (like != null)
                    {
                        like.Delete(false);
                    }

                    // Only an error-free result stores the flag and the new Like content; after an
                    // error the button shows the stored count without the extra one.
                    if (e.Error == null)
                    {
                        (track.CustomDataCollection as global::Foundation.NSDictionary).SetValueForKey(new NSNumber(true), new NSString("Liked"));
                        var likeObj = new Like();
                        track.AddContent(likeObj);
                    }

                    UpdateLikeButton();
                }
            }
        }

        #endregion
        #region IDisposable Support

        /// <summary>
        /// Stops the timer and detaches both event sets before releasing the controls, so no timer
        /// tick or service event reaches released controls.
        /// </summary>
        public void Dispose()
        {

            autoHideTimer.Stop();

            UnwireControlEvents();
            UnwirePlayerEvents();

            controlCollection.ReleaseMusicControls();
        }

        #endregion
    }
}
