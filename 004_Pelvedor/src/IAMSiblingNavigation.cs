namespace Pelvedor
{
    /// <summary>
    /// The items next to each other on one level (the children of a menu), one of which is shown;
    /// the animation controllers move between them.
    /// </summary>
    interface IAMSiblingNavigation<T>
    {
        /// <summary>
        /// The view of the item at Index.
        /// </summary>
        T CurrentView { get; set; }

        /// <summary>
        /// The position of the shown item; -1 when the shown item is not among the siblings.
        /// </summary>
        int Index { get; }

        int Count { get; }

        /// <summary>
        /// Loads the views of the direct neighbours of the shown item.
        /// </summary>
        void InitialLoad();

        /// <summary>
        /// The view of the item at the given position, made on first use; default when the position
        /// is out of range.
        /// </summary>
        T GetTabForIndex(int index);

        /// <summary>
        /// Makes the item at the given position the shown one and loads its neighbours; false (and
        /// nothing changes) when the position is out of range.
        /// </summary>
        bool MoveTo(int index);
    }
}
