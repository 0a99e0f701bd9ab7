namespace Pelvedor.DataModel
{
    /// <summary>
    /// A named data set of a screen's data (its entity the kind of rows it holds): the row it is
    /// on, read as "Content".
    /// </summary>
    internal class AMDataSet
    {
        internal AMDataSet(string name, string entityName)
        {
            Name = name;
            EntityName = entityName;
        }

        internal string Name { get; private set; }

        internal string EntityName { get; private set; }

        internal virtual CMSListContent Content { get; set; }

        /// <summary>
        /// The set the provider reads its content from: this one.
        /// </summary>
        internal AMDataSet DataSource { get { return this; } }

        internal CMSListContent this[string name]
        {
            get { return name == "Content" ? Content : Content == null ? null : Content[name] as CMSListContent; }
        }

        /// <summary>
        /// The data set is on the row from now on.
        /// </summary>
        internal void SetDataSource(CMSListContent content)
        {
            Content = content;
        }
    }
}
