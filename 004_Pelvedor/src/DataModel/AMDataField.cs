using System.Collections.Generic;

namespace Pelvedor.DataModel
{
    internal partial class AMDataField
    {
        DataFieldTemplate template = new DataFieldTemplate();
        readonly List<CMSList> lists = new List<CMSList>();

        internal DataFieldTemplate Template
        {
            get { return template; }
            set { template = value ?? new DataFieldTemplate(); }
        }

        /// <summary>
        /// The lists whose rows a field of type List links to.
        /// </summary>
        internal List<CMSList> Lists
        {
            get { return lists; }
        }
    }
}
