namespace Pelvedor
{
    /// <summary>
    /// What a runtime setting holds a value for.
    /// </summary>
    internal enum RuntimeSettingKind
    {
        ApplicationItemAuthorizationParameter
    }
}
