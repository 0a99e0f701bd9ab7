namespace Pelvedor.DataModel
{
    /// <summary>
    /// One condition of a list query: whether a row of the list passes it.
    /// </summary>
    internal interface IDataCondition
    {
        bool Matches(CMSListContent row);
    }
}
