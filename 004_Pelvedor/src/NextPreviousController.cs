/*
 * A base for screens that step through a read-only collection one item at a time. Subclasses
 * supply the current item, the collection and UpdateForm. On start, the first item becomes current
 * if none is set, and an optional "<" ">" segmented control is placed as the navigation title. The
 * form is then drawn. Each step moves CurrentItem by its index with wrap-around and then refreshes
 * which segments are enabled.
 */
using System;
using System.Linq;
using UIKit;
using Foundation;

using System.Collections.ObjectModel;

namespace Pelvedor
{
    internal abstract class NextPreviousController<TObject> : DataWidgetBase<TObject>
    {
        /// <summary>
        /// When true, the control fades in over 0.25 s after a one-second delay, provided an item
        /// is current at setup.
        /// </summary>
        private bool addControlsAnimated;
        private UISegmentedControl nextPreviousControl;

        internal abstract TObject CurrentItem { get; set; }

        internal abstract ReadOnlyCollection<TObject> CurrentCollection { get; set; }

        protected abstract void UpdateForm();

        protected bool AddControlsAnimated
        {
            set { this.addControlsAnimated = value; }
        }

        protected UISegmentedControl NextPreviousControl
        {
            set { this.nextPreviousControl = value; }
        }

        /// <summary>
        /// Subclasses return true to get the "&lt;" "&gt;" control in the navigation bar.
        /// </summary>
        protected virtual bool ShowNextPreviousButtons
        {
            get { return false; }
        }

        public NextPreviousController()
        {
            scrollViewEnabled = false;
        }

        public NextPreviousController(bool enableScrolling)
        {
            scrollViewEnabled = enableScrolling;
        }

        public NextPreviousController(IntPtr ptr)
            : base(ptr)
        {
            scrollViewEnabled = false;
        }

        protected override void ViewDidStart()
        {
            base.ViewDidStart();

            // The first item is chosen before drawing, so the form has something to show when the
            // subclass left CurrentItem unset.
            UpdateCurrentItem();
            if (ShowNextPreviousButtons)
            {
                SetupNextPreviousControls();
            }
            if (CurrentItem != null)
                UpdateForm();
        }

        /// <summary>
        /// Segment 0 steps back and segment 1 steps forward; UpdateForm then redraws for whichever
        /// item is now current.
        /// </summary>
        private void HandleNextPreviousEvent(object sender, EventArgs e)
        {
            switch (nextPreviousControl.SelectedSegment)
            {
                case 0:
                    Previous();
                    break;

                case 1:
                    Next();
                    break;
            }

            UpdateForm();
        }

        internal virtual void Next()
        {
            UpdateCurrentItem();
            // Wraps around: with 5 items, index 4 goes to (4+1)%5 = 0. IndexOf finds the first
            // equal entry, so with duplicates the step starts from the first copy.
            if (CurrentItem != null)
                CurrentItem = CurrentCollection[(CurrentCollection.IndexOf(CurrentItem) + 1) % CurrentCollection.Count];
            UpdateNextPreviousControls();
        }

        private void UpdateCurrentItem()
        {
            // Only an unset item is replaced, and only from a non-empty collection; a null or
            // empty collection leaves it null.
            if (CurrentItem == null && CurrentCollection != null && 0 != CurrentCollection.Count)
            {
                CurrentItem = CurrentCollection[0];
            }

            UpdateNextPreviousControls();
        }

        internal virtual void Previous()
        {
            UpdateCurrentItem();
            if (CurrentItem != null)
                CurrentItem = CurrentCollection[(CurrentCollection.IndexOf(CurrentItem) + CurrentCollection.Count - 1)%
                                                CurrentCollection.Count];
            UpdateNextPreviousControls();
        }

        private void SetupNextPreviousControls()
        {
            if (CurrentItem != null && addControlsAnimated)
            {
                UIView.BeginAnimations(null);
                UIView.SetAnimationCurve(UIViewAnimationCurve.EaseInOut);
                UIView.SetAnimationDuration(0.25f);
            }

            nextPreviousControl = new UISegmentedControl(new[] { "<", ">" });
            nextPreviousControl.ControlStyle = UISegmentedControlStyle.Bar;

            if (addControlsAnimated)
                nextPreviousControl.Alpha = 0.0f;

            NavigationItem.TitleView = nextPreviousControl;

            if (CurrentItem != null && addControlsAnimated)
            {
                UIView.SetAnimationDelay(1.0f);
                nextPreviousControl.Alpha = 1.0f;
                UIView.CommitAnimations();
            }

            nextPreviousControl.AddTarget(HandleNextPreviousEvent, UIControlEvent.ValueChanged);
        }

        private void UpdateNextPreviousControls()
        {
            // -1 stands for no current item and keeps "<" disabled.
            int index = -1;
            if (CurrentItem != null)
                index = CurrentCollection.IndexOf(CurrentItem);

            if (nextPreviousControl != null)
            {
                // The ends are disabled even though Next and Previous wrap: "<" is off at index 0
                // and ">" is off at Count-1, so with one item both are off.
                nextPreviousControl.SetEnabled(index > 0, 0);
                nextPreviousControl.SetEnabled(index < CurrentCollection.Count - 1, 1);
            }
        }
    }
}
