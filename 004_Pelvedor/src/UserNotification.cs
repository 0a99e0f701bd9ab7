namespace Pelvedor
{
    /// <summary>
    /// The outcome of a check on user input; Result is true when the input passed.
    /// </summary>
    class UserNotification
    {
        internal bool Result { get; private set; }

        internal UserNotification(bool result)
        {
            Result = result;
        }
    }
}
