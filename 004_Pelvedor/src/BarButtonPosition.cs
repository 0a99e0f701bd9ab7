namespace Pelvedor
{
    /// <summary>
    /// Side of the navigation bar a bar button goes on.
    /// </summary>
    enum BarButtonPosition
    {
        Left,
        Right,
    }
}
