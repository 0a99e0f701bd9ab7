namespace Pelvedor
{
    /// <summary>
    /// The web view side of a custom JavaScript widget: it shows the pages the host hands it.
    /// </summary>
    internal interface ICustomJSBrowser
    {
        void LoadPage(string content, string mimetype = null);
    }
}
