namespace Pelvedor
{
    /// <summary>
    /// A controller that holds the app's slide-in menu and can show or hide it.
    /// </summary>
    internal interface IMenuController
    {
        /// <summary>
        /// Shows the menu when it is hidden, else hides it.
        /// </summary>
        void ToggleMenu();
    }
}
