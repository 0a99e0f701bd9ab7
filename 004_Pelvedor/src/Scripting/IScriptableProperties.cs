namespace Pelvedor.Scripting
{
    /// <summary>
    /// An object whose properties a script may set by name.
    /// </summary>
    public interface IScriptableProperties
    {
        void SetProperty(string name, object value);
    }
}
