using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// A row of tabs, one button per page name, of which one is selected; a tap on a tab selects
    /// it and raises TabSelected.
    /// </summary>
    class DWTabView : UIView
    {
        readonly List<string> pageNames = new List<string>();
        readonly List<UIButton> buttons = new List<UIButton>();
        int index;
        UIColor tabBackgroundColor = UIColor.White;
        UIColor tabSelectionBackgroundColor = UIColor.LightGray;

        public event EventHandler TabSelected;

        public DWTabView()
        {
        }

        public List<string> PageNames { get { return pageNames; } }

        /// <summary>
        /// The selected tab; a value outside the tabs selects none.
        /// </summary>
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                EnsureTabs();
                UpdateSelection();
            }
        }

        public UIColor TabBackgroundColor
        {
            get { return tabBackgroundColor; }
            set { tabBackgroundColor = value ?? UIColor.White; UpdateSelection(); }
        }

        public UIColor TabSelectionBackgroundColor
        {
            get { return tabSelectionBackgroundColor; }
            set { tabSelectionBackgroundColor = value ?? UIColor.LightGray; UpdateSelection(); }
        }

        /// <summary>
        /// Removes every tab.
        /// </summary>
        public void Reset()
        {
            pageNames.Clear();
            foreach (var button in buttons)
                button.RemoveFromSuperview();
            buttons.Clear();
        }

        void EnsureTabs()
        {
            if (buttons.Count == pageNames.Count)
                return;
            foreach (var button in buttons)
                button.RemoveFromSuperview();
            buttons.Clear();
            for (int i = 0; i < pageNames.Count; i++)
            {
                var tab = i;
                var button = new UIButton(UIButtonType.Custom);
                button.SetTitle(pageNames[i], UIControlState.Normal);
                button.TouchUpInside += (s, e) =>
                {
                    Index = tab;
                    TabSelected?.Invoke(this, EventArgs.Empty);
                };
                buttons.Add(button);
                AddSubview(button);
            }
            LayoutTabs();
        }

        void UpdateSelection()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].Selected = i == index;
                buttons[i].BackgroundColor = i == index ? tabSelectionBackgroundColor : tabBackgroundColor;
            }
        }

        /// <summary>
        /// The tabs share the width equally.
        /// </summary>
        void LayoutTabs()
        {
            if (buttons.Count == 0)
                return;
            var width = Bounds.Width / buttons.Count;
            for (int i = 0; i < buttons.Count; i++)
                buttons[i].Frame = new CGRect(width * i, 0, width, Bounds.Height);
        }

        public override CGRect Frame
        {
            get { return base.Frame; }
            set
            {
                base.Frame = value;
                LayoutTabs();
            }
        }

        public override CGSize SizeThatFits(CGSize size)
        {
            return new CGSize(size.Width, 44);
        }
    }
}
