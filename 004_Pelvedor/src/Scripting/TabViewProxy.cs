using System.Collections.Generic;
using System.Linq;
using Foundation;
using Pelvedor.Expressions;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// The proxy of a tab view: its tabs, the selected one and what runs when it changes.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class TabViewProxy : ControlProxy
    {
        public TabViewProxy(object view, IEnumerable<Tab> tabs)
            : base(view)
        {
            Tabs = tabs.ToList();
        }

        public List<Tab> Tabs { get; private set; }

        /// <summary>
        /// The tab the template selects; null leaves the one last chosen.
        /// </summary>
        public IExpression Index { get; set; }

        /// <summary>
        /// The tab last chosen.
        /// </summary>
        public int SelectedIndex { get; set; }

        public IExpression SelectionColor { get; set; }

        /// <summary>
        /// Run after a tab was chosen, e.g. to show the controls of its page.
        /// </summary>
        public System.Action<TabViewProxy> AssignUpdateControlsAction { get; set; }

        /// <summary>
        /// One tab, named by the page it shows.
        /// </summary>
        internal class Tab
        {
            public Tab(string pageName)
            {
                PageName = pageName;
            }

            public string PageName { get; private set; }
        }
    }
}
