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

        /// <summary>
        /// Names of the fields a shake request row holds for the shake screen: its check mark
        /// (ISCHECKEDZ, the request picked), the checkbox place (CHECKBOXZ), the network (SSIDZ)
        /// and when the other checked in (CHECKEDINZ).
        /// </summary>
        internal const string ISCHECKEDZ = "IsChecked";
        internal const string CHECKBOXZ = "checkbox";
        internal const string SSIDZ = "SSID";
        internal const string CHECKEDINZ = "CheckedIn";

        /// <summary>
        /// Name of the field a Salesforce row keeps its record (SFObject) under.
        /// </summary>
        internal const string Z_OBJECT = "SFObject";

        /// <summary>
        /// The size of the text a prompt's fields are shown in.
        /// </summary>
        internal enum PromptSize
        {
            Small,
            Medium,
            Large
        }

        /// <summary>
        /// The settings of the app itself, for when no player is signed in.
        /// </summary>
        internal static AppSettings Current { get; } = new AppSettings();

        /// <summary>
        /// What the device tells the app's locks: where it is ("Latitude", "Longitude").
        /// </summary>
        internal static ArgumentStore Arguments { get; } = new ArgumentStore();

        /// <summary>
        /// The tag the app's own data sources are named after (the app's name).
        /// </summary>
        internal static string TagId { get { return Current.Name; } }

        /// <summary>
        /// A value the app keeps on the device under the key; the default when none is kept.
        /// </summary>
        internal static T Get<T>(string key)
        {
            var value = Foundation.NSUserDefaults.StandardUserDefaults.StringForKey(key);
            return value == null ? default(T) : (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
