namespace Pelvedor.ApplicationPackage.Enums
{
    /// <summary>
    /// The kind of user an account belongs to.
    /// </summary>
    internal enum UserType
    {
        Customer,
        Employee
    }
}
