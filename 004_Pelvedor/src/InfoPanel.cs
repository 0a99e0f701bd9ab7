/*
 * A panel that slides down from above its frame, stays for a set time and then hides, with touches
 * extending its stay. ShowPanel, the timer and the onTouch flag are static, so every InfoPanel
 * shares one countdown, and a new showing first stops the running timer. A first touch records
 * itself in touchCount, pulses the loading indicator and runs the click action. When the timer
 * then fires with a touch recorded, the panel is shown again for 5 seconds instead of being
 * hidden. A second touch resets the count and shows the panel for 3 seconds.
 */
using System;
using UIKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
    class InfoPanel : DWLinearLayout
    {
        /// <summary>
        /// Slide speed in points per second. The show animation lasts the panel height divided by
        /// this, so an 80-point panel takes 0.2 seconds.
        /// </summary>
        private static readonly float SPEEDTOAPPEAR = 400;
        private static readonly float DURATIONHIDE = 0.2f;
        private static readonly float TIMETOSTAYINVIEW = 5;

        /// <summary>
        /// Static and shared by all panels. While true, ShowPanel returns without showing, unless a
        /// timer was running.
        /// </summary>
        private static bool onTouch = false;
        /// <summary>
        /// Touches since the last showing, either 0 or 1; TouchesBegan alternates it.
        /// </summary>
        int touchCount = 0;


        UILabel titleLabel;
        UILabel detailLabel;
        Action onClick;
        /// <summary>
        /// Shared by all panels; non-null while a panel's countdown runs.
        /// </summary>
        static PulseTimer timer = null;

        #region initialization
        /// <summary>
        /// Looks up the title and detail labels by resource id and draws the background through a
        /// ShadowBackgroundLayer sublayer on a clear view. The panel starts hidden; this must run
        /// before it is shown.
        /// </summary>
        public void Initialize()
        {
            titleLabel = this.GetById<UILabel>(Resource.UI.InfoPanel_LabelTitle);
            detailLabel = this.GetById<UILabel>(Resource.UI.InfoPanel_LabelDetail);

            this.BackgroundColor = UIColor.Clear;
            this.Layer.AddSublayer(new ShadowBackgroundLayer());
            this.Hidden = true;
        }

        /// <summary>
        /// Pulses the indicator and hides the panel at once, without the slide.
        /// </summary>
        void HandleCancel(object sender, EventArgs e)
        {
            this.PulseIconOnTouch();
            HidePanel();
        }

        #endregion

        public void SetTypePanel(typePanel soort){
            if(soort == typePanel.ConnectionError){
             this.onClick = () => { };
            }else{
             this.onClick = () => { };
            }
        }

        #region animations
        /// <summary>
        /// If a countdown is running, this stops it, clears the shared touch state and calls
        /// itself. The second call then takes the else branch with timer null.
        /// </summary>
        private static void ShowPanel(InfoPanel panel, float timeToStayinView)
        {
            if (timer != null)
            {
                IndicatorHandler.hideProgress(false);
                onTouch = false;
                timer.Stop();
                timer = null;
                ShowPanel(panel, timeToStayinView);
            }
            else
            {

                // Blocks a new showing while a first touch is pending.
                if (onTouch == true)
                {
                    return;
                }

                panel.touchCount = 0;

                panel.Hidden = false;

                var fromFrame = panel.Frame;
                // Moves the panel just above its own top edge (y is minus its height) and animates
                // it back to the original frame, so it slides down.
                panel.Frame = new CGRect(fromFrame.X, -fromFrame.Size.Height, fromFrame.Size.Width, fromFrame.Size.Height);
                UIView.BeginAnimations("ShowActionPanelAnim");
                UIView.SetAnimationDuration(fromFrame.Size.Height / SPEEDTOAPPEAR);
                panel.Frame = fromFrame;
                UIView.CommitAnimations();

                onTouch = false;
                if (timer == null)
                {
                    timer = new PulseTimer(TimeSpan.FromSeconds(timeToStayinView));
                }
                else
                {
                    timer.SetInterval(TimeSpan.FromSeconds(timeToStayinView));
                }

                // All UI work in the handler is sent to the main thread with InvokeOnMainThread.
                timer.Elapsed += (o, args) =>
                {
                    // No touch since the showing: stop and clear the shared timer, hide the panel
                    // and close the popover menu.
                    if (panel.touchCount == 0)
                    {
                        panel.InvokeOnMainThread(() => 
                            {
                                timer.Stop();
                                timer = null;
                                panel.HidePanel();
                                PopoverMenu.Hide(true);

                            }); 
                    }
                    else
                    {
                        // A touch was recorded: clear it and show the panel again for 5 seconds,
                        // which restarts the countdown.
                        panel.InvokeOnMainThread(() =>
                            {
                                IndicatorHandler.hideProgress(false);
                                panel.touchCount = 0;
                                onTouch = false;
                                timer.Stop();
                                timer = null;
                                ShowPanel(panel, 5.0f);
                            });
                    }

                };
                timer.Start();


            }
        }

        /// <summary>
        /// Moves the panel above its top edge and hides it at once, with no animation.
        /// </summary>
        public void HidePanel()
        {
            var frame = Frame;
            Frame = new CGRect(frame.X, -frame.Size.Height, frame.Size.Width, frame.Size.Height);
            this.Hidden = true;
        }

        /// <summary>
        /// Slides from one panel height above the current frame back to it over durationShow
        /// seconds. It does not change Hidden or start a countdown.
        /// </summary>
        public void SlideDownPanel(float durationShow)
        {

            var fromFrame = this.Frame;
            this.Frame = new CGRect(fromFrame.X, -fromFrame.Size.Height, fromFrame.Size.Width, fromFrame.Size.Height);
            UIView.BeginAnimations("ShowActionPanelAnim");
            UIView.SetAnimationDuration(durationShow);
            this.Frame = fromFrame;
            UIView.CommitAnimations();
        }
        #endregion

        #region pulse
        /// <summary>
        /// Restarts the loading indicator and advances its animation on a 5-millisecond PulseTimer,
        /// with each step run on the main thread. When the indicator reports its animation
        /// finished, the timer stops and the progress is hidden.
        /// </summary>
        public void PulseIconOnTouch()
        {

            //start pulse
            IndicatorHandler.hideProgress(false);
            IndicatorHandler.initLoading();
            var fpTimer = new PulseTimer(TimeSpan.FromSeconds(0.005));

            fpTimer.Elapsed += (o, args) =>
            {
                var act = new Action(
                        () =>
                        {
                            IndicatorHandler.BmpIndicator.UpdateAnimation();
                            if (IndicatorHandler.BmpIndicator.onAnimationFinished())
                            {
                                fpTimer.Stop();
                                IndicatorHandler.hideProgress(false);
                            }
                        }
                );
                InvokeOnMainThread(act);
            };
            // The timer is started from the main thread.
            InvokeOnMainThread(() => fpTimer.Start());



        }
        #endregion

        #region override method

        /// <summary>
        /// Touches alternate. The first starts a pending touch, pulses the indicator and runs
        /// onClick; the next clears it and shows the panel again for 3 seconds.
        /// </summary>
        public override void TouchesBegan(Foundation.NSSet touches, UIEvent evt)
        {
            if (touchCount == 0)
            {
                onTouch = true;
                touchCount = 1;
                PulseIconOnTouch();
                if (this.onClick != null)
                {
                    onClick();
                }
            }
            else
            {
                touchCount = 0;
                onTouch = false;
                PulseIconOnTouch();
                ShowPanel(this, 3.0f);
            }

        }
        #endregion
    }
}
