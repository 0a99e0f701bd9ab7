#region

using System;

#endregion

namespace Pelvedor {
    /// <summary>
    /// Builds the views next to the current one; the sibling items come from an IAMNextPrevious
    /// when one is supplied.
    /// </summary>
    internal abstract class SharedNextPreviousViewDataSource<T> : IAMSiblingNavigation<T> {
        private IAMNextPrevious _nextprevious; // Hold a reference. I don't want this getting GCed cause I want this to be called dynamically without me having to call methods to make it happen.
        private bool loaded;
        private T previous;
        private T next;
        private T current;
        private T recycledView;
        public SharedNextPreviousViewDataSource (T current, IAMNextPrevious nextprevious) {
            this._nextprevious = nextprevious;
            this.current = current;
            InitialLoad ();
            // Next and previous are only rebuilt after the navigator reports that it has finished
            // fetching; until then both stay default.
            nextprevious.DidFinishFetchingItems += (sender, e) => { Update (); };
        }

        /// <summary>
        /// Without a navigator, Update does nothing, so next and previous stay default.
        /// </summary>
        public SharedNextPreviousViewDataSource (T current) {
            this.current = current;
            InitialLoad ();
        }
        protected abstract T MakeNewInstance (ApplicationItem item);

        /// <summary>
        /// Always 0, whatever the state of the navigator.
        /// </summary>
        public int Index {
            get { return 0; }
        }

        public int Count {
            get { return 0; }
        }

        public T CurrentView {
            get { return this.current; }
            set {
                this.current = value;
                if (this._nextprevious != null) // we managed this ourself, not a page data source.
                    this._nextprevious.Initialize (this.current as ApplicationItem);
            }
        }

        private void Update()
        {
            if (this._nextprevious != null) { // this CAN be null! :D
                this.next = MakeNewInstance (this._nextprevious.Next);
                this.previous = MakeNewInstance (this._nextprevious.Previous);
            }
        }

        /// <summary>
        /// The shown view is at 0, the one before it at -1 and the one after it at 1.
        /// </summary>
        public T GetTabForIndex (int index) {
            switch (index) {
                case -1:
                    return this.previous;
                case 0:
                    return this.current;
                case 1:
                    return this.next;
                default:
                    return default (T);
            }
        }

        /// <summary>
        /// Moves to the view before (-1) or after (1) the shown one; the navigator then looks up
        /// the neighbours of the new one.
        /// </summary>
        public bool MoveTo (int index) {
            if (index == 0)
                return true;
            var target = GetTabForIndex (index);
            if (target == null || this._nextprevious == null)
                return false;
            var item = index > 0 ? this._nextprevious.Next : this._nextprevious.Previous;
            this.current = target;
            this._nextprevious.Initialize (item);
            return true;
        }

        public void InitialLoad () {
            // Guards against loading twice; only the loaded flag is set.
            if (this.loaded)
                return;
            this.loaded = true;

        }
    }
}
