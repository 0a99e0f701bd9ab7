/*
 * Exposes the wrapped view as a DWMovie for internal use. Its Value setter is empty, so refreshed
 * values never reach the player.
 */
using Pelvedor.Controls;
using Foundation;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class MovieProxy : ControlProxy
    {
        public MovieProxy(object view)
            : base(view)
        {
        }

        internal DWMovie Player
        {
            get { return View as DWMovie; }
        }

        public override string Value
        {
            set
            {
            }
        }
    }
}
