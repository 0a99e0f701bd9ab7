/*
 * A paging scroll view that places a list of views by page positions. currentPositions maps each
 * view index to its page, and activeIndex is the page being shown. The view on that page is
 * visible and the rest are hidden. Scrolling moves the views near the current page along with the
 * content. When a drag ends without deceleration, AutoAlign snaps to a page, moving one page if
 * the drag went past a quarter of an item width. The page control on Device.Instance.RootVc is
 * kept in step with the page.
 */
using System;
using CoreGraphics;
using UIKit;
using System.Collections.Generic;
using Foundation;
using CoreAnimation;

namespace Pelvedor
{
    class RoundScrollView : UIScrollView
    {
        IList<UIView> views;
        /// <summary>
        /// currentPositions[i] is the page of views[i]; the Views setter starts it as 0, 1, 2 and
        /// so on.
        /// </summary>
        int[] currentPositions;
        int activeIndex;
        bool doScroll;
        int oldLookAtInt = 0;
        private float itemWidth;
        /// <summary>
        /// Adds the handler to DecelerationEnded; this setter cannot remove one.
        /// </summary>
        public EventHandler OnActiveIndexChange { set { this.DecelerationEnded += value; } }
        public float ItemWidth { set { this.itemWidth = value; } }

        /// <summary>
        /// Views must be set before scrolling or SetActiveIndex, since both read currentPositions
        /// and views.
        /// </summary>
        public IList<UIView> Views
        {
            set
            {
                views = value;
                currentPositions = new int[views.Count];
                for (int i = 0; i < currentPositions.Length; i++)
                {
                    currentPositions[i] = i;
                    CallSetPositionOfView(i, i);
                }
            }
        }
        /// <summary>
        /// Only records the page. The view's frame changes when CallSetPositionOfView next runs for
        /// it.
        /// </summary>
        public void SetPositionOfView(int view, int newPos)
        {
            currentPositions[view] = newPos;
            if (activeIndex == -1)
            {
                ActiveIndex = 0;
            }
        }
        /// <summary>
        /// Returns the page under the content offset while the offset is within 5% past a page
        /// start, else activeIndex. With a 320-point width, offset 650 gives 650 mod 320 = 10,
        /// which is under 16, so 2.03. Offset 700 gives 60 and falls back to activeIndex.
        /// </summary>
        nfloat LookAt
        {
            get
            {
                nfloat cOffset = this.ContentOffset.X;

                nfloat bWidth = this.Bounds.Width;

                if (cOffset % bWidth < bWidth * .05f) //percentage dat de scroll nog in orde is
                    return (float)(cOffset / bWidth);
                else
                    return activeIndex;
            }
        }

        /// <summary>
        /// The view index whose page equals activeIndex, or -1 when none does.
        /// </summary>
        int PhysicalActiveIndex
        {
            get
            {
                for (int i = 0; i < currentPositions.Length; i++)
                {
                    if (currentPositions[i] == activeIndex) return i;
                }
                return -1;
            }
        }

        public int ActiveIndex
        {
            set { this.SetActiveIndex(value, false); }
        }
        /// <summary>
        /// Negative and unchanged values are ignored. Otherwise the content scrolls to the page
        /// given by value and every view except the one on that page is repositioned.
        /// </summary>
        public void SetActiveIndex(int value, bool animated)
        {
            if (value >= 0)
            {
                //only if it isn't already done
                if (activeIndex != value)
                {
                    activeIndex = value;
                    this.SetContentOffset(new CGPoint(this.Bounds.Width * value, 0), animated);

                    var physicalActive = this.PhysicalActiveIndex;

                    for (int i = 0; i < currentPositions.Length; i++)
                    {
                        if (i != physicalActive)
                        {
                            CallSetPositionOfView(i, currentPositions[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the popover menu whenever the whole-page value changes, then moves each view
        /// whose page lies between the current page and the next.
        /// </summary>
        public void OnScrolled(object sender, EventArgs e)
        {
            var lookAt = this.LookAt;
            if (oldLookAtInt != (int)lookAt)
            {
                oldLookAtInt = (int)lookAt;
                //sluit popover menu
                PopoverMenu.Hide(true);
            }
            int localActiveIndex = 0;
            localActiveIndex = (int)(lookAt);

            var realLookAt = lookAt;

            for (int i = 0; i < currentPositions.Length; i++)
            {
                nfloat position = currentPositions[i];
                var view = views[i];

                position *= this.Bounds.Width;

                // we zijn niet bezig met deze view te landen, skip 
                if (position < localActiveIndex * this.Bounds.Width || position > (localActiveIndex + 1) * this.Bounds.Width)
                {
                    continue;
                }

                // don't move it if it's the active page
                if (position + this.Bounds.Width != this.ContentOffset.X)
                {
                    // This is zero when LookAt is fractional; when LookAt falls back to
                    // activeIndex it is the drift past the page start. Example: page 2, width 320,
                    // offset 700 gives 60, so a view on page 2 is placed at 640 + 60 = 700, equal
                    // to the offset.
                    nfloat stepAdjust = this.ContentOffset.X - realLookAt * this.Bounds.Width;
                    view.Frame = new CGRect(position + stepAdjust, view.Frame.Y, this.itemWidth, this.Bounds.Height);
                }
            }
        }

        /// <summary>
        /// Places one view and sets its visibility. xPosition is 0 for the active page, the active
        /// page for page 0, and newPos otherwise. The drift is measured from this view's own
        /// recorded page.
        /// </summary>
        private void CallSetPositionOfView(int index, int newPos)
        {

            // Bepaal locatie voor het scherm
            nfloat xPosition = newPos;
            var xNonPhysical = index;
            var active = this.activeIndex;
            var xActivePosition = active;
            var xActivePhysical = index;
            if (active == newPos)
            {
                xPosition = 0;
            }
            else if (newPos == 0)
            {
                xPosition = active;
            }
            else
            {
                xPosition = newPos;
            }

            //om te corrigeren wanneer jij op het scherm tikt maar je bent er nog niet
            xNonPhysical = currentPositions[xNonPhysical];
            xActivePosition = currentPositions[xActivePhysical];
            var stepAdjust = (float)(this.ContentOffset.X - xActivePosition * this.Bounds.Width);
            // Example: width 320, activeIndex 1, view 0 on page 0 and offset 320 give xPosition 1
            // and drift 320 − 0 = 320, so x = 640.
            xPosition = (float)(xPosition * this.Bounds.Width + stepAdjust);
            this.views[index].Frame = new CGRect(xPosition, this.views[index].Frame.Y, this.itemWidth, this.Bounds.Height);

            // Alterneer zichtbaarheid van schermen
            if (this.activeIndex == xNonPhysical)
            {
                // Only the view on the active page is shown and made first responder; the others
                // are hidden.
                this.views[index].BecomeFirstResponder();
                this.views[index].Hidden = false;
            }

            else
            {
                this.views[index].Hidden = true;
            }
        }



        /// <summary>
        /// Snaps to a page after a drag. The distance from the start of the active page decides
        /// whether to move.
        /// </summary>
        public void AutoAlign() {
            bool doit = false;

            nfloat stepCurrent = this.Bounds.Width * this.activeIndex;

            nfloat currentPos = this.ContentOffset.X;
            // Example: itemWidth 300, width 320, page 2 and offset 720 give a distance of 80,
            // which beats 75. The view moves to page 3, animated, if there are at least four
            // views.
            nfloat distToCurrent = currentPos - stepCurrent;
            int whichWayToMove = 0;

            if (distToCurrent > 0)
            {
                whichWayToMove = 0;

                // Moving forward needs over a quarter of an item width; smaller moves stay on the
                // current page.
                if (itemWidth * .25f < distToCurrent)
                {
                    doit = true;
                    whichWayToMove = +1;
                }
            }
            else if (distToCurrent < 0)
            {
                whichWayToMove = 0;

                if (this.itemWidth * .25f < -distToCurrent) { doit = true; whichWayToMove = -1; }
            }


            try
            {
                int rememberActiveIndex = this.activeIndex;
                this.activeIndex += whichWayToMove;

                // Moving below page 0 clamps to 0, and moving past the last page keeps the old
                // page. Both return without scrolling.
                if (this.activeIndex < 0)
                {
                    this.activeIndex = 0;
                    return;
                }

                if (this.activeIndex >= this.currentPositions.Length)
                {
                    this.activeIndex = rememberActiveIndex;
                    return;
                }


                stepCurrent = this.Bounds.Width * this.activeIndex;


                if (doit)
                {
                    // LookAt is read before the scroll starts, so the page control gets the old
                    // page plus the direction.
                    Device.Instance.RootVc.pageControl.CurrentPage = (int)this.LookAt + whichWayToMove;

                    this.SetContentOffset(new CGPoint(stepCurrent, 0), true);
                }
                else
                {
                    this.SetContentOffset(new CGPoint(stepCurrent, 0), false);
                    if (Device.Instance.RootVc.pageControl.CurrentPage != (int)this.LookAt)
                        Device.Instance.RootVc.pageControl.CurrentPage = (int)this.LookAt;

                }
            }
            catch (Exception e) { return; }
            this.activeIndex = (int)this.LookAt;
            if (this.oldLookAtInt != this.activeIndex)
            {
                try
                {
                    Device.Instance.RootVc.pageControl.CurrentPage = oldLookAtInt;
                    this.oldLookAtInt = this.activeIndex;
                }
                catch (Exception e) { }
            }

        }

        /// <summary>
        /// DraggingEnded calls AutoAlign only when no deceleration follows; otherwise
        /// OnDecelerationEnded runs when the scroll stops.
        /// </summary>
        public RoundScrollView(CGRect frame) : base(frame)
        {
            this.Scrolled += new EventHandler(this.OnScrolled);
            this.DecelerationEnded += new EventHandler(this.OnDecelerationEnded);

            this.DraggingEnded += (s, e) =>
            {
                if (!e.Decelerate)
                {
                    this.AutoAlign();
                }
            };
        }




        /// <summary>
        /// Ignored while a drag is still in progress. Otherwise it updates the page control from
        /// LookAt and restores the normal deceleration rate.
        /// </summary>
        public void OnDecelerationEnded(object sender, EventArgs e)
        {
            if (this.Dragging)
            {
                return;
            }

            InvokeOnMainThread(() => Device.Instance.RootVc.pageControl.CurrentPage = (int)this.LookAt);

            if (this.DecelerationRate != UIScrollView.DecelerationRateNormal)
            {
                this.DecelerationRate = UIScrollView.DecelerationRateNormal;
            }

            // doScroll is cleared before SnapToPage runs, so SnapToPage takes its non-animated
            // branch from here.
            if (this.doScroll)
            {
                this.doScroll = false;
                InvokeOnMainThread(this.SnapToPage);
            }
        }



        /// <summary>
        /// Scrolls to the active page. On page 0 it first goes 100 points short and then back with
        /// ScrollRectToVisible. It then repositions the other views and finishes with AutoAlign.
        /// </summary>
        void SnapToPage()
        {
            try
            {
                int rewind = 0;
                if (this.activeIndex == 0) rewind = -100;

                if (this.doScroll)
                {
                    this.SetContentOffset(new CGPoint(this.Bounds.Width * this.activeIndex + rewind, 0), true);
                    if (rewind != 0)
                    {
                        this.ScrollRectToVisible(new CGRect(this.Bounds.Width * this.activeIndex, 0, this.Bounds.Width, this.Bounds.Height), true);
                    }
                }
                else
                {
                    this.SetContentOffset(new CGPoint(this.Bounds.Width * this.activeIndex + rewind, 0), false);
                    if (rewind != 0)
                    {
                        this.ScrollRectToVisible(new CGRect(this.Bounds.Width * this.activeIndex, 0, this.Bounds.Width, this.Bounds.Height), false);
                    }
                }
            }
            catch (Exception ex) { }



            int physickActiveIndex = 0;

            for (int i = 0; i < this.currentPositions.Length; i++)
            {
                if (this.currentPositions[i] == this.activeIndex)
                {
                    physickActiveIndex = i;
                }

                if (i != physickActiveIndex)
                {
                    this.CallSetPositionOfView(i, currentPositions[i]);
                }
            }

            this.AutoAlign();
        }
    }
}
