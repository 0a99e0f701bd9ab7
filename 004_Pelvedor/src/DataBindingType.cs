namespace Pelvedor
{
    /// <summary>
    /// OneWay only shows the data; TwoWay also writes the control's value back.
    /// </summary>
    internal enum DataBindingType
    {
        OneWay,
        TwoWay
    }
}
