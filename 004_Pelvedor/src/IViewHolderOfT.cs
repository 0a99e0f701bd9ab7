namespace Pelvedor
{
    /// <summary>
    /// A view holder that shows one value of type T in its cell.
    /// </summary>
    internal interface IViewHolder<T> : IViewHolder
    {
        void UpdateView(T instance);
    }
}
