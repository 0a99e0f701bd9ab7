using System;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// The items a board shows one at a time (the attendees of the shaker): the current item,
    /// moving to the next or previous one, and items added while it is shown. GoNext, GoPrev and
    /// Preload tell the board's owner which item is shown.
    /// </summary>
    internal class BoardDataSource
    {
        readonly List<CMSListContent> items = new List<CMSListContent>();
        int current;

        internal event EventHandler GoNext;
        internal event EventHandler GoPrev;
        internal event EventHandler<DataSourceLoadStatusEventArgs> Preload;

        internal IList<CMSListContent> Items
        {
            get { return items; }
        }

        internal bool HasValues
        {
            get { return items.Count > 0; }
        }

        /// <summary>
        /// The index of the current item, kept within the items.
        /// </summary>
        internal int CurrentDataChildId
        {
            get { return current; }
            set { current = items.Count == 0 ? 0 : Math.Max(0, Math.Min(items.Count - 1, value)); }
        }

        internal CMSListContent CurrentDataChild
        {
            get { return items.Count == 0 ? null : items[current]; }
        }

        /// <summary>
        /// Replaces the items; the first one becomes current and Preload announces it.
        /// </summary>
        internal void Reload(IEnumerable<CMSListContent> contents)
        {
            items.Clear();
            if (contents != null)
                items.AddRange(contents);
            current = 0;
            if (items.Count > 0 && Preload != null)
                Preload(this, new DataSourceLoadStatusEventArgs(0));
        }

        internal void ItemAdd(CMSListContent content)
        {
            items.Add(content);
        }

        /// <summary>
        /// Moves to the next (previous) item, wrapping around.
        /// </summary>
        internal void SelectNext()
        {
            if (items.Count > 0)
                current = (current + 1) % items.Count;
        }

        internal void SelectPrevious()
        {
            if (items.Count > 0)
                current = (current + items.Count - 1) % items.Count;
        }

        /// <summary>
        /// Asks the owner to show the next (previous) item.
        /// </summary>
        internal void RequestNext()
        {
            if (GoNext != null)
                GoNext(this, EventArgs.Empty);
        }

        internal void RequestPrevious()
        {
            if (GoPrev != null)
                GoPrev(this, EventArgs.Empty);
        }
    }
}
