using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Finds the views of a screen by name (their AccessibilityIdentifier).
    /// </summary>
    internal static class ViewLookupExtensions
    {
        /// <summary>
        /// The label with the given name in the view's tree. When the layout has none, a hidden
        /// label across the top of the view is added under that name.
        /// </summary>
        internal static UILabel GetLabel(this UIView view, string name)
        {
            return FindOrAdd(view, name, () => new UILabel(new CGRect(10, 20, view.Bounds.Width - 20, 60)) { Lines = 0 });
        }

        /// <summary>
        /// The view with the given name in the view's tree. When the layout has none, a hidden
        /// view across the top of the view is added under that name, behind the other views.
        /// </summary>
        internal static UIView GetContainer(this UIView view, string name)
        {
            return FindOrAdd(view, name, () => new UIView(new CGRect(0, 0, view.Bounds.Width, 100)), true);
        }

        /// <summary>
        /// The button with the given name in the view's tree. When the layout has none, a hidden
        /// button is added under that name.
        /// </summary>
        internal static UIButton GetButton(this UIView view, string name)
        {
            return FindOrAdd(view, name, () => new UIButton(new CGRect(10, 20, view.Bounds.Width - 20, 44)));
        }

        /// <summary>
        /// The image view with the given name in the view's tree. When the layout has none, a
        /// hidden image view is added under that name.
        /// </summary>
        internal static UIImageView GetImage(this UIView view, string name)
        {
            return FindOrAdd(view, name, () => new UIImageView(new CGRect(10, 20, 64, 64)));
        }

        /// <summary>
        /// The view of the type with the given name in the view's tree; when there is none, the view
        /// made by create is added hidden under that name (behind the other views when asked).
        /// </summary>
        static T FindOrAdd<T>(UIView view, string name, Func<T> create, bool behind = false) where T : UIView
        {
            var found = Find(view, name) as T;
            if (found != null)
                return found;
            var made = create();
            made.AccessibilityIdentifier = name;
            made.Hidden = true;
            if (behind)
                view.InsertSubview(made, 0);
            else
                view.AddSubview(made);
            return made;
        }

        /// <summary>
        /// The view with the given name among the view's subviews; when it has none, the view
        /// made by create is added to it under that name, so a second call gets the same view.
        /// </summary>
        internal static T IdentifierSubviews<T>(this UIView view, string name, Func<T> create) where T : UIView
        {
            foreach (var subview in view.Subviews)
                if (subview.AccessibilityIdentifier == name && subview is T)
                    return (T)subview;
            var made = create();
            made.AccessibilityIdentifier = name;
            view.AddSubview(made);
            return made;
        }

        /// <summary>
        /// The part of an item's screen with the given name in the view's tree; null when there is none.
        /// </summary>
        internal static UIComponent GetChildByName(this UIView view, string name)
        {
            return Find(view, name) as UIComponent;
        }

        /// <summary>
        /// The view of the type with the given id (its Tag) in the view's tree. When there is none,
        /// one is added under that id.
        /// </summary>
        internal static T GetById<T>(this UIView view, int id) where T : UIView, new()
        {
            var found = view.ViewWithTag(id) as T;
            if (found != null)
                return found;
            var made = new T { Tag = id };
            view.AddSubview(made);
            return made;
        }

        static UIView Find(UIView view, string name)
        {
            if (view.AccessibilityIdentifier == name)
                return view;
            foreach (var subview in view.Subviews)
            {
                var found = Find(subview, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Names the view (its AccessibilityIdentifier) by the parts given, joined with dots.
        /// </summary>
        internal static void Viewname(this UIView view, string[] parts)
        {
            view.AccessibilityIdentifier = string.Join(".", parts);
        }
    }
}
