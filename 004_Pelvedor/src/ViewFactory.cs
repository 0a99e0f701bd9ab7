using System;
using System.Collections.Generic;
using System.Linq;

using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Builds the view of a page: its caption and one row per item on it, which opens the item when
    /// tapped. The views built per page are kept until CloseAllViews.
    /// </summary>
    internal static class ViewFactory
    {
        const float RowHeight = 44;

        static readonly Dictionary<ApplicationItem, List<UIView>> openViews = new Dictionary<ApplicationItem, List<UIView>>();

        internal static UIView CreateView(ApplicationItem page, ApplicationInfo app)
        {
            var bounds = UIScreen.MainScreen.Bounds;
            var view = new UIView(bounds) { BackgroundColor = UIColor.White };
            // The theme's background, caption (Title) and row (ListItem) colours and fonts, where it has them.
            DesignerTheme.SetBackground(view);
            var caption = new UILabel(new CGRect(0, 20, bounds.Width, RowHeight)) { Text = page.Caption, TextAlignment = UITextAlignment.Center };
            Theme.ApplyThemeToView(caption, "Title");
            view.AddSubview(caption);
            var y = 20 + RowHeight;
            var controls = new Dictionary<string, object>();
            foreach (var item in page.Children ?? new List<ApplicationItem>())
            {
                if (!item.Visible)
                    continue;
                // On a page with a script, Button and Label items are controls the script names.
                var control = string.IsNullOrWhiteSpace(page.Script) ? null : Scripting.ScriptEngine.CreateControl(item, new CGRect(16, y, bounds.Width - 32, RowHeight));
                if (control != null)
                {
                    controls[item.Name] = control;
                    view.AddSubview(control);
                    y += RowHeight;
                    continue;
                }
                var row = new UILabel(new CGRect(16, y, bounds.Width - 32, RowHeight)) { Text = item.Caption, UserInteractionEnabled = true };
                Theme.ApplyThemeToView(row, "ListItem");
                // A tap opens the item's screen, the controller its widget is registered with.
                var opened = item;
                row.AddGestureRecognizer(new UITapGestureRecognizer(() => UIManager.PushViewControllerDW(null, opened, true)));
                view.AddSubview(row);
                y += RowHeight;
            }
            if (!string.IsNullOrWhiteSpace(page.Script))
                Scripting.ScriptEngine.ForScreen(page.Script, controls);
            var pageItem = page as PageItem;
            if (pageItem != null)
                pageItem.View = view;
            lock (openViews)
            {
                List<UIView> views;
                if (!openViews.TryGetValue(page, out views))
                    openViews[page] = views = new List<UIView>();
                views.Add(view);
            }
            return view;
        }

        /// <summary>
        /// Closes the views of the page built before its newest one, e.g. those of an earlier launch.
        /// </summary>
        internal static void CloseAllViews(ApplicationItem page)
        {
            lock (openViews)
            {
                List<UIView> views;
                if (!openViews.TryGetValue(page, out views) || views.Count == 0)
                    return;
                foreach (var old in views.Take(views.Count - 1))
                    old.RemoveFromSuperview();
                views.RemoveRange(0, views.Count - 1);
            }
        }
    }
}
