namespace Pelvedor
{
    /// <summary>
    /// The kinds of error the app logs.
    /// </summary>
    internal enum AMExceptionType
    {
        WorkflowError
    }
}
