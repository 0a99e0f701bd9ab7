namespace Pelvedor
{
    /// <summary>
    /// The settings of the data source a login is made against.
    /// </summary>
    internal class DataSourceSettings
    {
    }
}
