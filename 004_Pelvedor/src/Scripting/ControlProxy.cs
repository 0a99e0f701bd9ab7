/*
 * Wraps a platform view so script code can use it. It keeps a string value, a visibility flag and
 * an optional label and wrapper view that belong with the control. Changes to visibility and the
 * fade, pulse and focus helpers act on the view and, where set, on the wrapper and label too, so a
 * control and its caption show and hide as one. Refresh sends a bound value either to the handlers
 * added through OnRefresh or, when there are none, to the virtual Value that subclasses map onto
 * their own view. SetLabelControl must run before a visibility change for the label and wrapper to
 * follow it.
 */
using System.Linq;
using Pelvedor.Controls;
using Pelvedor.Scripting.Internals;
using Foundation;
using UIKit;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// Keeps the linker from removing members of this class that no compiled code calls directly.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class ControlProxy
    {
        /// <summary>
        /// Starts false, so a new proxy reports hidden until SetVisible or Visible is set, whatever
        /// the view's own Hidden state is.
        /// </summary>
        private bool visible;
        /// <summary>
        /// Backing store for the base Value; only the base setter writes it.
        /// </summary>
        private string _value;
        /// <summary>
        /// The wrapped control, typed as object so any kind of view fits; subclasses cast it
        /// through View to their own control type.
        /// </summary>
        protected object view;
        /// <summary>
        /// The container that holds both the label and the control; set only through
        /// SetLabelControl and null when the control has no label layout.
        /// </summary>
        protected object viewLabelWrapper;
        private object tag;

        /// <summary>
        /// The caption view paired with the control; the private setter means only SetLabelControl
        /// changes it.
        /// </summary>
        public object Label { get; private set; }

        public object View {
            get { return view; }
            protected set { view = value; }
        }

        /// <summary>
        /// When a label wrapper is set, it is the view that holds both the label and the control,
        /// so it is returned in place of the bare view.
        /// </summary>
        /// <summary>
        /// The control itself (the view), as its own type.
        /// </summary>
        public dynamic Widget
        {
            // Returned as dynamic so script code can call members of the concrete control type,
            // resolved at run time.
            get { return view; }
        }

        public object MainView
        {
            // For a control laid out with a caption, this is the container that holds both, so
            // moving or adding it carries the label along.
            get { return viewLabelWrapper != null ? viewLabelWrapper : view; }
        }

        /// <summary>
        /// Only stores the view: the visibility flag stays false and there is no label until
        /// SetLabelControl is called.
        /// </summary>
        public ControlProxy(object view)
        {
            View = view;
        }

        /// <summary>
        /// Handlers run by Refresh in the order they were added; nothing in this class removes
        /// them.
        /// </summary>
        private System.Collections.Generic.List<System.Action<object>> refreshHandlers = new System.Collections.Generic.List<System.Action<object>>();

        /// <summary>
        /// Expressions of the template node the control was built from; null where the node
        /// gives none.
        /// </summary>
        public Pelvedor.Expressions.IExpression ValueExpression { get; set; }
        public Pelvedor.Expressions.IExpression VisibleExpression { get; set; }
        public Pelvedor.Expressions.IExpression BackgroundColorExpression { get; set; }
        public Pelvedor.Expressions.IExpression Color { get; set; }
        public Pelvedor.Expressions.IExpression StrokeThickness { get; set; }
        public Pelvedor.Expressions.IExpression Placeholder { get; set; }
        public Pelvedor.Expressions.IExpression OutputFormat { get; set; }
        public Pelvedor.Expressions.IExpression DisplayFormat { get; set; }
        public Pelvedor.Expressions.IExpression DatePickerMode { get; set; }
        public Pelvedor.Expressions.IExpression LngExpression { get; set; }

        /// <summary>
        /// The choices the template node lists for the control (lookups, tabs).
        /// </summary>
        public System.Collections.Generic.List<PropertyBag> Options { get; set; }

        /// <summary>
        /// Shown and hidden with an animation rather than at once.
        /// </summary>
        public bool Animated { get; set; }

        /// <summary>
        /// Adds a handler run with the bound value whenever the template refreshes the control.
        /// </summary>
        public void OnRefresh(System.Action<object> handler)
        {
            // Adding the same handler twice makes it run twice on each refresh.
            refreshHandlers.Add(handler);
        }

        /// <summary>
        /// Shows the bound value: the refresh handlers do it when there are any, otherwise the
        /// value's text becomes the control's value.
        /// </summary>
        public void Refresh(object value)
        {
            // With no handlers the converted text goes to Value, which each subclass maps onto its
            // own control, or only stores for the empty overrides.
            if (refreshHandlers.Count == 0)
            {
                Value = BindingConverter.ConvertToString(value);
                return;
            }
            // Runs over a copy, so a handler that calls OnRefresh does not change the list being
            // walked; the new handler runs from the next refresh on.
            foreach (var handler in refreshHandlers.ToArray())
                handler(value);
        }

        /// <summary>
        /// Shows or hides the control (with its label and wrapper) whatever the flag was before.
        /// </summary>
        public void SetVisibility(bool value)
        {
            // Unlike the Visible setter, this calls SetVisible even when the flag already holds
            // the value, so it reapplies Hidden and Alpha to views that were changed elsewhere.
            SetVisible(value);
        }

        public virtual string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Stores both views but does not apply the current visibility to them; they take it on the
        /// next SetVisible.
        /// </summary>
        public virtual void SetLabelControl(object label, object viewLabelWrapper)
        {
            Label = label;
            this.viewLabelWrapper = viewLabelWrapper;
        }

        public string BackgroundColor
        {
            set
            {
                if (View == null)
                {
                    return;
                }

                // The string is cast to ColorType, and the new color takes the alpha of the
                // current background, e.g. a background at 0.5 alpha stays half transparent in the
                // new color.
                if (View is UIView) {
                    ((UIView)View).BackgroundColor = ((ColorType)value).WithAlpha((float)((UIView)View).BackgroundColor.ValueAlpha());
                }
            }
        }

        /// <summary>
        /// The flag is set first, so Visible reports the new value even when View is null or not a
        /// UIView and nothing on screen changes.
        /// </summary>
        protected void SetVisible(bool value)
        {
            this.visible = value;

            if (View != null)
            {
                if (View is UIView)
                {
                    var uiControl = (UIView)View;
                    // Shown and hidden through Hidden, which keeps the view in the layout.
                    uiControl.Hidden = !value;
                    if (value)
                    {
                        // Showing resets alpha to 1 because FadeOut leaves it at 0; without this a
                        // shown view would stay invisible.
                        uiControl.Alpha = 1;
                    }
                    // The wrapper follows only when it is a UIView.
                    if (viewLabelWrapper != null)
                    {
                        if (viewLabelWrapper is UIView)
                        {
                            ((UIView)viewLabelWrapper).Hidden = !value;
                            if (value)
                            {
                                ((UIView)viewLabelWrapper).Alpha = 1;
                            }
                        }
                    }
                    // The label follows on the same terms as the wrapper.
                    if (Label != null)
                    {
                        if (Label is UIView)
                        {
                            ((UIView)Label).Hidden = !value;
                            if (value)
                            {
                                ((UIView)Label).Alpha = 1;
                            }
                        }
                    }
                }
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                // Setting the value it already has does nothing, so repeated bindings cost no view
                // work.
                if (visible == value)
                {
                    return;
                }

                SetVisible(value);
            }
        }

        /// <summary>
        /// Only acts when the flag says hidden: it shows everything, then starts the view, wrapper
        /// and label at alpha 0 and animates them to 1.
        /// </summary>
        public void FadeIn()
        {
            if (visible == false)
            {
                // see case 2797 fade in when going from hide to show
                Visible = true;
                // View must be a UIView here; the direct cast throws otherwise.
                var uiControl = (UIView)View;
                uiControl.Alpha = 0;
                uiControl.AnimateWithDuration(Constants.fadeAnimationDurationInSeconds, () => { uiControl.Alpha = 1; });
                if (viewLabelWrapper != null)
                {
                    var uiControlWrapper = (UIView)viewLabelWrapper;
                     if (uiControlWrapper != null)
                    {
                        uiControlWrapper.Alpha = 0;
                        uiControlWrapper.AnimateWithDuration(Constants.fadeAnimationDurationInSeconds, () => { uiControlWrapper.Alpha = 1; });
                    }
                }
                if (Label != null)
                {
                    var uiControlWrapper = (UIView)Label;
                    if (uiControlWrapper != null)
                    {
                        uiControlWrapper.Alpha = 0;
                        uiControlWrapper.AnimateWithDuration(Constants.fadeAnimationDurationInSeconds, () => { uiControlWrapper.Alpha = 1; });
                    }
                }
            }
        }

        /// <summary>
        /// Clears the flag at once, so Visible reads false while the animation runs; the views stay
        /// visible but fade to alpha 0.
        /// </summary>
        public void FadeOut()
        {
            if (visible)
            {
                visible = false;
                var uiControl = (UIView)View;
                uiControl.AnimateWithDuration(Constants.fadeAnimationDurationInSeconds, () => { uiControl.Alpha = 0; }, () =>
                {
                    // If FadeIn or Visible set the flag back to true during the fade, the views
                    // are not hidden at the end.
                    if (!visible)
                    {
                        this.SetVisible(false);
                    }
                });
                if (viewLabelWrapper != null)
                {
                    var uiViewWrapper = (UIView)viewLabelWrapper;
                    if (uiViewWrapper != null)
                    {
                        // The wrapper and label only fade; the completion's SetVisible(false) on
                        // the view is what hides them.
                        uiViewWrapper.AnimateWithDuration(Constants.fadeAnimationDurationInSeconds, () => { uiViewWrapper.Alpha = 0; }, null);
                    }
                }
                if (Label != null)
                {
                    var uiViewWrapper = (UIView)Label;
                    if (uiViewWrapper != null)
                    {
                        uiViewWrapper.AnimateWithDuration(Constants.fadeAnimationDurationInSeconds, () => { uiViewWrapper.Alpha = 0; }, null);
                    }
                }
            }
        }

        /// <summary>
        /// Only when visible: snaps the view, wrapper and label to alpha 0 and brings them back to
        /// 1 over the pulse duration, giving one flash.
        /// </summary>
        public void DoPulseAnimation()
        {
            if (visible)
            {
                var uiControl = (UIView)View;
                uiControl.Alpha = 0;
                uiControl.AnimateWithDuration(Constants.pulseAnimationDurationInSeconds, () => { uiControl.Alpha = 1; }, null);
                if (viewLabelWrapper != null)
                {
                    var uiControlWrapper = (UIView)viewLabelWrapper;
                    if (uiControlWrapper != null)
                    {
                        uiControlWrapper.Alpha = 0;
                        uiControlWrapper.AnimateWithDuration(Constants.pulseAnimationDurationInSeconds, () => { uiControlWrapper.Alpha = 1; });
                    }
                }
                if (Label != null)
                {
                    var uiControlWrapper = (UIView)Label;
                    if (uiControlWrapper != null)
                    {
                        uiControlWrapper.Alpha = 0;
                        uiControlWrapper.AnimateWithDuration(Constants.pulseAnimationDurationInSeconds, () => { uiControlWrapper.Alpha = 1; });
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies the flag to the view's Hidden only; the label, the wrapper and alpha are left
        /// as they are. Subclasses override it for their typed view.
        /// </summary>
        public virtual void UpdateVisiblity()
        {
            if (View is UIView)
            {
                var uiView = (UIView)View;
                if (uiView != null)
                {
                    uiView.Hidden = !this.visible;
                }
            }
        }

        /// <summary>
        /// Asks the view, then the wrapper, to become first responder; UIKit keeps one first
        /// responder, so whichever accepts last holds the focus.
        /// </summary>
        public void SetFocus()
        {
            var uiViewWrapper = (UIView)View;
            if (uiViewWrapper != null)
            {
                uiViewWrapper.BecomeFirstResponder();
            }
            if (viewLabelWrapper != null)
            {
                var uiControlWrapper = (UIView)viewLabelWrapper;
                if (uiControlWrapper != null)
                {
                    uiControlWrapper.BecomeFirstResponder();
                }
            }
        }
    }
}
