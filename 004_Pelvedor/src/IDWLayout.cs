namespace Pelvedor
{
    /// <summary>
    /// A view that is placed by a DWLayoutParam.
    /// </summary>
    interface IDWLayout
    {
        DWLayoutParam Layout { get; set; }
    }
}
