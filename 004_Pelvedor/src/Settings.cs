namespace Pelvedor
{
    /// <summary>
    /// Runtime switches read by the controls.
    /// </summary>
    static class Settings
    {
        /// <summary>
        /// True while views are made by the interface builder glue; controls then ignore data
        /// bindings.
        /// </summary>
        internal static bool RuntimeInterfaceBuilderGlue;
    }
}
