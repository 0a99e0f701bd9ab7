namespace Pelvedor
{
    /// <summary>
    /// A download that a data source started; Filepath is where the received data was stored.
    /// </summary>
    internal interface IDataRequest
    {
        string Filepath { get; }
    }
}
