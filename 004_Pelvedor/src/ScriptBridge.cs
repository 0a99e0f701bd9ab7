namespace Pelvedor
{
    /// <summary>
    /// What a list's script reaches of the app: the values the app keeps and the running
    /// application's context.
    /// </summary>
    internal class ScriptBridge
    {
        internal PreferenceBag Store { get; private set; }

        internal ApplicationContext Application { get; private set; }

        internal ScriptBridge(PreferenceBag store, ApplicationContext application)
        {
            Store = store;
            Application = application;
        }
    }
}
