namespace Pelvedor
{
    /// <summary>
    /// Receives the value a layout control shows.
    /// </summary>
    interface IControlDataBinding
    {
        object Value { set; }
    }
}
