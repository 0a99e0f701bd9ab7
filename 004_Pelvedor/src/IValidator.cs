namespace Pelvedor
{
    /// <summary>
    /// Checks one text value; true when it is valid.
    /// </summary>
    interface IValidator
    {
        bool Validate(string value);
    }
}
