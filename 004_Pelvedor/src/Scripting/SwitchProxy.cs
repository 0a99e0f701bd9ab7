/*
 * Exposes the wrapped view as an IDWSwitch and offers a ValueChanged event. The Value setter is
 * empty.
 */
using System;
using Pelvedor.Controls;
using Foundation;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class SwitchProxy : ControlProxy
    {
        public SwitchProxy(object view)
            : base(view)
        {
        }

        internal event EventHandler ValueChanged;

        /// <summary>
        /// Raises ValueChanged again with this proxy as the sender. The handler is copied to a
        /// local first, so an unsubscribe between the check and the call cannot make it null.
        /// </summary>
        private void HandleValueChanged(object sender, EventArgs e)
        {
            var handler = ValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public override string Value
        {
            set
            {
            }
        }

        public IDWSwitch Switch
        {
            get { return View as IDWSwitch; }
        }
    }
}
