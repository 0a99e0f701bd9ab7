namespace Pelvedor
{
    /// <summary>
    /// The app's own address that a login web view is sent back to when the login ends.
    /// </summary>
    internal class MyVeryOwnServer
    {
        internal static readonly MyVeryOwnServer Instance = new MyVeryOwnServer();

        internal string CallbackUrl
        {
            get { return "http://callback.example"; }
        }
    }
}
