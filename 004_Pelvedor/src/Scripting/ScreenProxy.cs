/*
 * Gives script code a handle on a screen widget. Properties marked ScriptProperty read or write
 * the screen's selected item, data list and back-navigation flag. Methods marked ScriptMethod
 * clear the bindings or show and hide the activity indicator, and each of these answers to two
 * script names. Background is built once, in the constructor, from the same screen.
 */
using Pelvedor.DataModel;
using Pelvedor.Scripting.Internals;
using Foundation;
using System;
using System.Reflection;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal class ScreenProxy : IScriptableProperties
    {
        protected WidgetBase screen;
        protected WidgetBase screenInstance;
        private Background background;

        internal ScreenProxy(WidgetBase screen)
        {
            this.screen = screen;
            background = new Background(screen);
        }

        /// <summary>
        /// Always returns the same Background object made in the constructor.
        /// </summary>
        [ScriptProperty("Background")]
        [Obfuscation(Exclude = true)]
        public Background Background
        {
            get
            {
                return background;
            }
        }

        /// <summary>
        /// Reads the screen's SelectedItem, so a script sets it through SelectedItem and reads it
        /// back here.
        /// </summary>
        [ScriptProperty("CurrentItem")]
        [Obfuscation(Exclude = true)]
        internal CMSListContent CurrentItem
        {
            get
            {
                return screen.SelectedItem;
            }
        }

        /// <summary>
        /// Write-only for scripts; it writes the same screen value that CurrentItem reads.
        /// </summary>
        [ScriptProperty("SelectedItem")]
        [Obfuscation(Exclude = true)]
        internal CMSListContent SelectedItem
        {
            set
            {
                screen.SelectedItem = value;
            }
        }

        /// <summary>
        /// Replaces the list the screen shows its items from.
        /// </summary>
        [ScriptProperty("DataList")]
        [Obfuscation(Exclude = true)]
        internal CMSList DataList
        {
            set
            {
                screen.ActiveCMSList = value;
            }
        }

        [ScriptProperty("SkipScreenOnBackNavigation")]
        [Obfuscation(Exclude = true)]
        internal bool SkipScreenOnBackNavigation
        {
            set
            {
                screen.SkipScreenOnBackNavigation = value;
            }
        }

        /// <summary>
        /// Scripts can call this as either Reset or Clear; both remove the screen's bindings.
        /// </summary>
        [ScriptMethod("Reset")]
        [ScriptMethod("Clear")]
        [Obfuscation(Exclude = true)]
        internal void Reset()
        {
            screen.ClearBindings();
        }

        /// <summary>
        /// ShowLoader and ShowActivityIndicator are two script names for one action.
        /// </summary>
        [ScriptMethod("ShowLoader")]
        [ScriptMethod("ShowActivityIndicator")]
        [Obfuscation(Exclude = true)]
        internal void ShowActivityIndicator()
        {
            screen.ShowActivityIndicator();
        }

        [ScriptMethod("HideLoader")]
        [ScriptMethod("HideActivityIndicator")]
        [Obfuscation(Exclude = true)]
        internal void HideActivityIndicator()
        {
            screen.HideActivityIndicator();
        }

        [Obfuscation(Exclude = true)]
        public event EventHandler<ResultEventArgs> ValidationCompleted;

        private void ValidateInternal(Action<bool> @result)
        {
        }

        /// <summary>
        /// Binds only when there is a current item; with none, the existing bindings stay as they
        /// are.
        /// </summary>
        private void BindInternal()
        {
            var list = CurrentItem;

            if (list != null)
            {
                screen.Bind(this.screenInstance, list);
            }
        }

        private void ClearInternal()
        {
            screen.ClearBindings();
        }

        void IScriptableProperties.SetProperty(string name, object value)
        {
        }

        public virtual string Title
        {
            set
            {
            }
        }

        public void Close()
        {
        }

        /// <summary>
        /// Occurs when the screen is unloaded; what runs for it lets go of its events then.
        /// </summary>
        internal event Action OnUnloaded;
    }
}
